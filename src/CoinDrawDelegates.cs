/// <summary>Raised when a coin draw starts spinning.</summary>
public delegate void CoinStartDrawDele();

/// <summary>Raised when the coin draw's reel should slow down and stop.</summary>
public delegate void CoinStopDrawDele();
