using System;

namespace Lorvizo.DebugModule
{
    /// <summary>
    /// A ModalWindow button: its label, what it does, and the index of a window it opens
    /// afterwards (-1 for none).
    /// </summary>
    public class ButtonInfo
    {
        public string name;
        public Action action;
        public int window;

        public ButtonInfo(string name, Action action, int window)
        {
            this.name = name;
            this.action = action;
            this.window = window;
        }
    }
}
