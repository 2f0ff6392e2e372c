/*
 * Shows a text field with a placeholder. During repaint, the placeholder is cleared while the
 * field has focus and restored when the field is unfocused and empty.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private string _default = "name";
    private string _player_name = string.Empty;
    
    private void OnGUI()
    {
        GUI.SetNextControlName("player_name");
        _player_name = GUI.TextField(new Rect(0, 0, 200, 30), _player_name);

        if (Event.current.type == EventType.Repaint)
        {
            if (GUI.GetNameOfFocusedControl() == "player_name")
            {
                if (_player_name == _default) _player_name = string.Empty;
            }
            else if (_player_name == string.Empty)
                _player_name = _default;
        }
    }
    
}
