// Indexes CharacterAnimations.AnimationNames, one value per entry in the same order.
public enum AnimationType
{
	Run,
	JumpLeft,
	JumpRight,
	Jump,
	Roll,
	FrontCollision,
	LeftCollision,
	HalfCollision,
	Fly,
	DiveOnce,
	JetPack,
	Salto,
	Boost,
	StartRail,
	RailRide,
	StopRail
}
