// Stand-in for GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx, the WPF editor of a central device's
// extended Modbus configuration. WPF does not run under Mono, so this is a WinForms control with
// a property grid over the extension's public properties.
// ModbusExtension is typed object: its class lives in GProHwForms, which references this
// library, so naming the type here would make the two assemblies reference each other.
using System.Windows.Forms;

namespace GProWpfCtrlLib.ModbusCfg
{
    public class CtrlEditModbusEx : UserControl
    {
        public delegate void UpdateModbusConfig(bool bEnableApplyButton, bool bModified);

        /// <summary>Raised when the user changed a value of the extension.</summary>
        public event UpdateModbusConfig UpdateModbusData;

        private readonly PropertyGrid m_Grid = new PropertyGrid();

        public CtrlEditModbusEx()
        {
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.ToolbarVisible = false;
            m_Grid.PropertyValueChanged += delegate
            {
                if (UpdateModbusData != null) UpdateModbusData(true, true);
            };
            Controls.Add(m_Grid);
        }

        /// <summary>The extension being edited (a ModbusExtension), edited in place.</summary>
        public object ModbusExtension
        {
            get { return m_Grid.SelectedObject; }
            set { m_Grid.SelectedObject = value; }
        }

        /// <summary>
        /// Ends an open edit: taking the focus from the grid makes it take the typed value (the
        /// grid itself refuses a value that does not fit). True: the input is taken.
        /// </summary>
        public bool ForceEndCellEdit()
        {
            ActiveControl = null;
            return true;
        }
    }
}
