/// <summary>
/// Declares COLLITION_TYPE, COLOR_GRADUAL_TYPE, DIRECTION_TYPE, EActorType, EMITTYPE, MAGTYPE,
/// ORIPOINT, RSTYPE and STYPE at global scope, each numbered implicitly from 0 in listing order, so
/// reordering members changes their values; none has an explicit value or a count member.
/// </summary>
public enum COLLITION_TYPE
{
	Sphere,  
	CollisionLayer,  
};

public enum COLOR_GRADUAL_TYPE
{
	CLAMP,
	LOOP,
	REVERSE,
};

public enum DIRECTION_TYPE
{
	One,   
	Cone,  
	Sphere, 
	Cylindrical,  
};

public enum EActorType
{
	E_OtherPlayer,
	E_CurPlayer,
	E_DialogNpc,
	E_DungeonNpc,
	E_DungeonFighter,
	E_DungeonObject,
	E_BossFightNpc,
};

public enum EMITTYPE
{
	POINT,   
	BOX,    
	SPHERE,  
	CIRCLE,  
	LINE,    
	Mesh,    
};

public enum MAGTYPE
{
	Fixed,
	Curve, 
};

public enum ORIPOINT
{
	CENTER,
	LEFT_UP,
	LEFT_BOTTOM,
	RIGHT_BOTTOM,
	RIGHT_UP,
	BOTTOM_CENTER,
	TOP_CENTER,
	LEFT_CENTER,
	RIGHT_CENTER,
};

public enum RSTYPE
{
	NONE,
	SIMPLE,
	CURVE,
};

public enum STYPE
{
	BILLBOARD,
	BILLBOARD_SELF,
	XZ,
};
