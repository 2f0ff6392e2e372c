/// <summary>
/// Callback that receives the FlyingFood an event is about.
/// </summary>
public delegate void OnFlyingFood(FlyingFood food);
