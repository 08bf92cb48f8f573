/// <summary>
/// Enumerations for blocks: animation states including four directional hurt states, block kinds
/// and special-block shapes. In BlockType, the plain colours take 1 to 6 and 7 marks an invalid
/// block.
/// </summary>
public enum BlockAnimation
{
	BA_NORMAL   = 0,
	BA_DOWN	    = 1,
	BA_DEAD	    = 2,
	BA_CLICK	 = 3,
	BA_WAKEN	 = 4,
	BA_LANDING  = 5,
	BA_ROTATE	 = 6,
	
	BA_HURT_U	 = 7,
	BA_HURT_D	 = 8,
	BA_HURT_R	 = 9,
	BA_HURT_L	 = 10,
}

public enum BlockType
{
	BT_EMPTY         = 0,
	BT_BLOCK_BLUE    = 1,
	BT_BLOCK_GREEN   = 2,
	BT_BLOCK_LIGHTBLUE=3,
	BT_BLOCK_PURPLE  = 4,
	BT_BLOCK_RED     = 5,
	BT_BLOCK_YELLOW  = 6,
	BT_BLOCK_INVALID = 7,
	
	/// <summary>
	/// From here the special kinds sit at 10 and then at multiples of ten, except that 81 and 82
	/// follow directly after 80.
	/// </summary>
	BT_BLOCK_SPECIAL = 10,
	
	BT_BLOCK_BOOM    = 20,
	BT_BLOCK_CROSS_H = 30,
	BT_BLOCK_CROSS_V = 40,
	
	BT_BLOCK_COLOR	 = 50,
	
	BT_BLOCK_PROP    = 80,
	BT_BLOCK_FLOWER 	= 81,
	BT_BLOCK_RAINBOW 	= 82,
}

public enum SpecialBlockType
{
	SBT_NORMAL	 = 0,
	
	SBT_CROSS_H   = 1,
	SBT_CROSS_V   = 2,
	SBT_CROSS_T   = 3,
	SBT_CROSS     = 4,
	
	SBT_COLOR    = 5,
	
	SBT_BOOM_FIRST_3  = 6,
	SBT_BOOM_SECOND_3 = 7,
	
	SBT_BOOM_FIRST_5  = 8,
	SBT_BOOM_SECOND_5 = 9,
}
