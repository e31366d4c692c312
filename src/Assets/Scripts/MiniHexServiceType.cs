public enum MiniHexServiceType
{
	Inn,
	Healer,
	Priest,
	Meditation,
	BoatRepair,
}
