// Stand-in for GProFrmBacnetTypSil.dll, the BACnet plug-in of another program that the device
// dialog (FormEdit66xx) loads from the plug-in folder. Its page lists the project's BACnet
// objects and calls the host back for everything (edit, new, save, schedules and calendars, a
// PDF of the list); its modal editor edits the name and description of an object's working copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.GrafPro.BACnet;
using SaInterface;
using SaPluginInterface;

namespace GProFrmBacnetTypSil
{
    public class FfrmTypBacnet : IFfrmTypBacnet
    {
        public Form FrmBacnetTyp(IBACnetGrafPro host)
        {
            return new FrmBacnetSeite(host);
        }

        public Form FrmModalDialogBacnetTyp(SaBACnetGrafProContainer container)
        {
            IItemBACnetObject obj = container.WorkingCopy as IItemBACnetObject;
            return obj != null ? new FrmBacnetObjekt(obj) : null;
        }
    }

    /// <summary>The BACnet page of a central device.</summary>
    public class FrmBacnetSeite : Form, IBACnetMBS
    {
        private readonly IBACnetGrafPro m_Host;
        private readonly Label m_Device = new Label();
        private readonly ListView m_Liste = new ListView();
        private readonly TextBox m_Name = new TextBox();
        private readonly TextBox m_Beschreibung = new TextBox();
        private readonly ComboBox m_Typ = new ComboBox();

        public FrmBacnetSeite(IBACnetGrafPro host)
        {
            m_Host = host;
            Text = "BACnet";

            m_Device.Dock = DockStyle.Top;
            m_Liste.Name = "lvObjekte";
            m_Liste.Dock = DockStyle.Fill;
            m_Liste.View = View.Details;
            m_Liste.FullRowSelect = true;
            m_Liste.MultiSelect = false;
            foreach (string col in new string[] { "ID", "Typ", "Name", "Beschreibung", "Zeitplan / Kalender" }) m_Liste.Columns.Add(col, 150);
            m_Liste.SelectedIndexChanged += delegate
            {
                IItemBACnetObject obj = Auswahl();
                m_Name.Text = obj != null ? obj.ObjectName : "";
                m_Beschreibung.Text = obj != null ? obj.ObjectDescription : "";
            };

            m_Name.Name = "tbName";
            m_Beschreibung.Name = "tbBeschreibung";
            m_Typ.Name = "cbTyp";
            m_Typ.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (InterfaceType t in Enum.GetValues(typeof(InterfaceType)))
            {
                if (t != InterfaceType.MBS_DEVICE) m_Typ.Items.Add(t);
            }
            m_Typ.SelectedIndex = 0;

            FlowLayoutPanel leiste = new FlowLayoutPanel();
            leiste.Dock = DockStyle.Bottom;
            leiste.Height = 64;
            leiste.Controls.AddRange(new Control[] {
                new Label { Text = "Name", AutoSize = true }, m_Name,
                new Label { Text = "Beschreibung", AutoSize = true }, m_Beschreibung,
                Knopf("btnSpeichern", "Speichern", Speichern),
                Knopf("btnBearbeiten", "Bearbeiten", Bearbeiten),
                Knopf("btnZeitplan", "Zeitplan", Zeitplan),
                m_Typ,
                Knopf("btnNeu", "Neu", Neu),
                Knopf("btnPdf", "PDF", Pdf) });

            Controls.Add(m_Liste);
            Controls.Add(m_Device);
            Controls.Add(leiste);
        }

        private static Button Knopf(string name, string text, EventHandler click)
        {
            Button b = new Button();
            b.Name = name;
            b.Text = text;
            b.Click += click;
            return b;
        }

        private IItemBACnetObject Auswahl()
        {
            return m_Liste.SelectedItems.Count > 0 ? (IItemBACnetObject)m_Liste.SelectedItems[0].Tag : null;
        }

        private IBACnetDeviceObject Device
        {
            get { return m_Host as IBACnetDeviceObject; }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible) UpdateGrafProData();
        }

        /// <summary>Lists the project's objects again, keeping the selection.</summary>
        public void UpdateGrafProData()
        {
            IItemBACnetObject sel = Auswahl();
            try
            {
                m_Device.Text = "Device " + Device.IdDevice + "  " + Device.ObjectName + "  (" + Device.ConnectionTyp + ")";
            }
            catch (Exception)
            {
                // the host has no device object yet
                m_Device.Text = "";
            }

            m_Liste.Items.Clear();
            List<IItemBACnetObject> liste = m_Host.ListBACnetObject();
            if (liste == null) return;
            foreach (IItemBACnetObject obj in liste)
            {
                ListViewItem item = new ListViewItem(new string[] { "0x" + obj.IdBACnet.ToString("X8"), obj.Typ.ToString(), obj.ObjectName, obj.ObjectDescription, PlanText(obj) });
                item.Tag = obj;
                m_Liste.Items.Add(item);
                if (sel != null && obj.IdBACnet == sel.IdBACnet) item.Selected = true;
            }
        }

        private string PlanText(IItemBACnetObject obj)
        {
            if (obj.Typ == InterfaceType.MBS_SCHEDULE)
                return m_Host.GetBACnetScheduleString(Prop(obj, "EffectivePeriod"), Prop(obj, "WeeklySchedule"), Prop(obj, "ExceptionSchedule"), Prop(obj, "ScheduleDefault"));
            if (obj.Typ == InterfaceType.MBS_CALENDAR)
                return m_Host.GetBACnetCalendarString(Prop(obj, "DateList"));
            return "";
        }

        private static string Prop(IItemBACnetObject obj, string name)
        {
            string wert;
            obj.GetObjectProperties(out wert, name);
            return wert;
        }

        /// <summary>Name and description: of the device through the host's device object, of any other object in the project.</summary>
        private void Speichern(object sender, EventArgs e)
        {
            IItemBACnetObject obj = Auswahl();
            if (obj == null) return;
            if (Device != null && obj.IdBACnet == Device.IdBACnet)
            {
                Device.ObjectName = m_Name.Text;
                Device.ObjectDescription = m_Beschreibung.Text;
                m_Host.EnableApplyButton();
            }
            else
            {
                obj.ObjectName = m_Name.Text;
                obj.ObjectDescription = m_Beschreibung.Text;
                if (m_Host.SaveBACnetObject(obj)) m_Host.EnableApplyButton();
            }
            UpdateGrafProData();
        }

        private void Bearbeiten(object sender, EventArgs e)
        {
            IItemBACnetObject obj = Auswahl();
            if (obj == null || obj.Typ == InterfaceType.MBS_DEVICE) return;
            if (m_Host.EditBACnetObject(obj.IdBACnet)) UpdateGrafProData();
        }

        private void Neu(object sender, EventArgs e)
        {
            IItemBACnetObject obj = m_Host.CreateNewBACnetObject((InterfaceType)m_Typ.SelectedItem, true);
            UpdateGrafProData();
            if (obj == null) return;
            foreach (ListViewItem item in m_Liste.Items) item.Selected = ((IItemBACnetObject)item.Tag).IdBACnet == obj.IdBACnet;
        }

        /// <summary>The weekly and exception schedule of a schedule, the date list of a calendar.</summary>
        private void Zeitplan(object sender, EventArgs e)
        {
            IItemBACnetObject obj = Auswahl();
            if (obj == null) return;
            if (obj.Typ == InterfaceType.MBS_SCHEDULE)
            {
                string eff = Prop(obj, "EffectivePeriod"), weekly = Prop(obj, "WeeklySchedule"), exc = Prop(obj, "ExceptionSchedule"), dflt = Prop(obj, "ScheduleDefault");
                Hashtable namen = new Hashtable(), daten = new Hashtable();
                foreach (IItemBACnetObject cal in m_Host.ListBACnetObject())
                {
                    if (cal.Typ != InterfaceType.MBS_CALENDAR) continue;
                    namen[cal.IdBACnet] = cal.ObjectName;
                    daten[cal.IdBACnet] = Prop(cal, "DateList");
                }
                if (!m_Host.EditBACnetSchedule(obj.IdBACnet, ref eff, ref weekly, ref exc, ref dflt, namen, daten, obj.ObjectName, obj.ObjectDescription)) return;
                obj.SetObjectProperties("EffectivePeriod", eff);
                obj.SetObjectProperties("WeeklySchedule", weekly);
                obj.SetObjectProperties("ExceptionSchedule", exc);
                obj.SetObjectProperties("ScheduleDefault", dflt);
            }
            else if (obj.Typ == InterfaceType.MBS_CALENDAR)
            {
                string dateList = Prop(obj, "DateList");
                if (!m_Host.EditBACnetCalendar(obj.IdBACnet, ref dateList, obj.ObjectName, obj.ObjectDescription)) return;
                obj.SetObjectProperties("DateList", dateList);
            }
            else return;
            if (m_Host.SaveBACnetObject(obj)) m_Host.EnableApplyButton();
            UpdateGrafProData();
        }

        /// <summary>The object list as a CSV file in the temp folder, made into a PDF by the host.</summary>
        private void Pdf(object sender, EventArgs e)
        {
            string csv = Path.Combine(Path.GetTempPath(), "BACnetObjekte.csv");
            List<string> zeilen = new List<string>();
            zeilen.Add("ID;Typ;Name;Beschreibung");
            foreach (ListViewItem item in m_Liste.Items) zeilen.Add(item.SubItems[0].Text + ";" + item.SubItems[1].Text + ";" + item.SubItems[2].Text + ";" + item.SubItems[3].Text);
            File.WriteAllLines(csv, zeilen.ToArray());
            m_Host.MakePDFfromCSVfile(csv, CSVTyp.OBJEKTLISTE);
        }
    }

    /// <summary>The editor of a BACnet object's working copy; OK returns DialogResult.Yes.</summary>
    public class FrmBacnetObjekt : Form
    {
        private readonly IItemBACnetObject m_Objekt;
        private readonly TextBox m_Name = new TextBox();
        private readonly TextBox m_Beschreibung = new TextBox();

        public FrmBacnetObjekt(IItemBACnetObject obj)
        {
            m_Objekt = obj;
            Text = obj.Typ + " 0x" + obj.IdBACnet.ToString("X8");
            ClientSize = new Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;

            m_Name.Name = "tbName";
            m_Name.Text = obj.ObjectName;
            m_Name.SetBounds(110, 10, 200, 20);
            m_Beschreibung.Name = "tbBeschreibung";
            m_Beschreibung.Text = obj.ObjectDescription;
            m_Beschreibung.SetBounds(110, 40, 200, 20);
            Label lName = new Label { Text = "Name", Location = new Point(10, 13), AutoSize = true };
            Label lBeschreibung = new Label { Text = "Beschreibung", Location = new Point(10, 43), AutoSize = true };

            Button ok = new Button { Name = "btnOK", Text = "OK", Location = new Point(150, 75) };
            ok.Click += delegate
            {
                m_Objekt.ObjectName = m_Name.Text;
                m_Objekt.ObjectDescription = m_Beschreibung.Text;
                DialogResult = DialogResult.Yes;
            };
            Button abbrechen = new Button { Name = "btnAbbrechen", Text = "Abbrechen", Location = new Point(235, 75), DialogResult = DialogResult.Cancel };
            AcceptButton = ok;
            CancelButton = abbrechen;
            Controls.AddRange(new Control[] { lName, m_Name, lBeschreibung, m_Beschreibung, ok, abbrechen });
        }
    }
}
