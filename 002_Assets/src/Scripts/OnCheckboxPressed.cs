/// <summary>
/// Callback that receives a checkbox's new on state.
/// </summary>
public delegate void OnCheckboxPressed(bool isOn);
