/// <summary>
/// Shared enumerations for movement and elimination direction, elimination kind and monster
/// animation. Only EliminateDirection has a zero value and values for whole axes.
/// </summary>
public enum Direction
{
	D_UP	     = 1,
	D_DOWN       = 2,
	D_LEFT       = 3,
	D_RIGHT      = 4,
}

public enum EliminateDirection
{
	ED_NODIRECTION  = 0,
	ED_UP		     = 1,
	ED_DOWN	         = 2,
	ED_LEFT		     = 3,
	ED_RIGHT		 = 4,
	ED_HOR           = 5,
	ED_VER           = 6,
}

public enum EliminateType
{
	ET_NORMAL   = 0,
	ET_CROSS    = 1,
	ET_COLOR    = 2,
	ET_BOOM     = 3,
}

public enum MonsterAnimation {
	MA_STAND = 0,
	MA_AIDA = 1,
}
