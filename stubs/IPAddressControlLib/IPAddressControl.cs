// Stand-in for the third-party IP address control, which cannot be had here: four number
// fields separated by dots, with only the members the dialogs use.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);

    public class FieldChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Edits an IPv4 address. Text is the dotted address; FieldChangedEvent is raised when the
    /// user changes a field, not when Text is set by code. A '.' moves on to the next field.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private readonly TextBox[] m_Fields = new TextBox[4];
        private bool m_Setting;

        public event FieldChangedEventHandler FieldChangedEvent;

        public IPAddressControl()
        {
            for (int i = 0; i < 4; i++)
            {
                TextBox tb = new TextBox();
                tb.BorderStyle = BorderStyle.None;
                tb.MaxLength = 3;
                tb.TextAlign = HorizontalAlignment.Center;
                tb.KeyPress += new KeyPressEventHandler(Field_KeyPress);
                tb.TextChanged += new EventHandler(Field_TextChanged);
                m_Fields[i] = tb;
            }
            Controls.AddRange(m_Fields);
            BackColor = SystemColors.Window;
        }

        /// <summary>The address as "a.b.c.d"; "" while all fields are empty.</summary>
        public override string Text
        {
            get
            {
                foreach (TextBox tb in m_Fields)
                {
                    if (tb.Text.Length > 0) return string.Join(".", Array.ConvertAll(m_Fields, f => f.Text));
                }
                return "";
            }
            set
            {
                string[] parts = (value ?? "").Split('.');
                m_Setting = true;
                for (int i = 0; i < 4; i++) m_Fields[i].Text = i < parts.Length ? parts[i].Trim() : "";
                m_Setting = false;
            }
        }

        public bool ReadOnly
        {
            get { return m_Fields[0].ReadOnly; }
            set { foreach (TextBox tb in m_Fields) tb.ReadOnly = value; }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int w = ClientSize.Width / 4;
            int h = Font.Height;
            int y = Math.Max(0, (ClientSize.Height - h) / 2);
            for (int i = 0; i < 4; i++) m_Fields[i].Bounds = new Rectangle(i * w + 2, y, w - 8, h);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int w = ClientSize.Width / 4;
            for (int i = 1; i < 4; i++)
                TextRenderer.DrawText(e.Graphics, ".", Font, new Point(i * w - 5, m_Fields[0].Top), ForeColor);
        }

        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                int i = Array.IndexOf(m_Fields, sender);
                if (i < 3) m_Fields[i + 1].Focus();
                e.Handled = true;
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (m_Setting) return;
            if (FieldChangedEvent != null) FieldChangedEvent(this, new FieldChangedEventArgs());
        }
    }
}
