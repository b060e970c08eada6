/// <summary>
/// The editions that menuController titles, by PaidVersion value.
/// </summary>
public enum version {
	Lite = 0,
	Free = 1,
	Politics = 2,
	Game = 3
}
