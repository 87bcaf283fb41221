using System.Drawing;

namespace RenraRix.GameFramework.Keyboard
{
    /// <summary>
    /// One key of the on-screen keyboard, as read from Keyboard.xml.
    /// </summary>
    public class FormKeyboardKey
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public Rectangle Position { get; set; }
        public FormKeyboard.FormKeyboardKeys Key { get; set; }
    }
}
