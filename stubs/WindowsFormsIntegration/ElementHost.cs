// Stand-in for System.Windows.Forms.Integration.ElementHost, WPF's host control in WinForms.
// WPF does not run under Mono, so this is a plain control that shows its Child (a WinForms
// control here, where the real one takes a WPF element) over its whole area.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        private Control m_Child;

        public Control Child
        {
            get { return m_Child; }
            set
            {
                if (m_Child != null) Controls.Remove(m_Child);
                m_Child = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    Controls.Add(value);
                }
            }
        }
    }
}
