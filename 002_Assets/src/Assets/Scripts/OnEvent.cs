/// <summary>
/// Callback that receives the Food an event is about.
/// </summary>
public delegate void OnEvent(Food food);
