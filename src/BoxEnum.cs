/// <summary>
/// Enumerations for boxes: animation states, box event identifiers numbered from 1001, and box
/// types numbered from 1.
/// </summary>
public enum BoxAnimation
{
	BA_NORMAL	= 0,
	BA_CLICK_O   = 1,
	BA_OPEN	= 2,
	BA_OPENED	= 3,
	BA_CLICK	 = 4,
	BA_STAND     = 5,
	BA_REMOVE	 = 6,
	BA_MOVETOCENTER = 7,
}

public enum BoxEventID
{
	BE_ATTACK 		= 1001,
	BE_STEAL 		= 1002,
	BE_SHIELD 		= 1003,
	BE_STAMINA 	= 1004,
	BE_GOLD 		= 1005,
	BE_DIAMOND 	= 1006,
	BE_GUARDIANPIECE = 1007,
	BE_GUARDIANTOKEN = 1008,
}

public enum BoxType
{
	BT_DAILY 	= 1,
	BT_NORMAL	= 2,
	BT_MONSTER	= 3,
}
