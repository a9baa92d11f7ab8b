/*
 * Shows a dialog that lists Modbus device templates from the central HWCONFIG.XML together with
 * the devices already in the project's hardware config, and copies a chosen entry into the project
 * under a new numbered name. On Load, LoadVorlagen reads both configs into ConfigListe, and
 * UpdateMsGrid1 and UpdateData build the grid. The mouse and key handlers go through
 * CheckSelection, which keeps currRow and the OK button's enabled state in step. OK, double-click
 * and Enter all lead to CopyVorlage, which copies the files and fills neuesGeraet for the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using IXRIRIO.MSGrid;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.ResourceManager;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.HwForms
{
	public class FormModbusProVorlagen : Form
	{
// Felder
		ModbusHwConfig		modHwConfig;
		/// <summary>
		/// Project hardware config; its entries become Project items whose source and destination
		/// are both the project path.
		/// </summary>
		ModbusHwConfig		modHwConfigPro;
		/// <summary>
		/// Starts null and gets each successfully copied XML or data point file path added to it,
		/// so the caller must assign a list before any copy runs.
		/// </summary>
		public SaList<string> CopiedFiles = null;
		XmlNode				geraeteNode;
		XmlNode				geraeteNodePro;
		ArrayList			geraeteListe;
		ArrayList			geraeteListePro;
		/// <summary>
		/// Combined list of template and project items; the grid rows carry these objects in their
		/// tag.
		/// </summary>
		List<ModbusConfigPro> ConfigListe;
		
		Button				m_ctrlCancelButton;
		Button				m_ctrlOKButton;
		CMSGrid				msGrid1;
		
		/// <summary>
		/// Result for the caller: the new project device built by CopyVorlage, with its suffixed
		/// type, name and file names.
		/// </summary>
		public ModbusConfigPro neuesGeraet = null;
		/// <summary>
		/// Index of the row last picked by mouse or key, or negative when the pick hit no row.
		/// </summary>
		int currRowIndex = -1;
		/// <summary>
		/// Row the OK action will use; null when nothing valid is picked.
		/// </summary>
		CGridRow currRow = null;
       	private System.ComponentModel.IContainer components = null;
        
            
// Konstruktoren
		public FormModbusProVorlagen()
		{
			InitializeComponent();
		}
		
// Methoden

		void FormModbusProVorlagen_Load(object sender, EventArgs e)
		{
			CLanguageResourceManager manager = LangUtils.Manager;
		        
			manager.initForm(this);
			this.Text = LangUtils.Translate("ModbusPro.VorlagenDlgCaption");

			// Loading runs here rather than in the constructor because it needs the translated
			// texts set up just above.
			LoadVorlagen();
		}
		
		void m_ctrlCancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		void m_ctrlOKButton_Click(object sender, EventArgs e)
		{
			if ((currRow == null) || (currRow.tag == null))
			{
				// Also reached for the placeholder row shown when no entries exist, since that row
				// has no tag.
				MessageBox.Show("Keinen gültigen Eintrag ausgewählt", "Modbus Vorlagenauswahl");
				return;
			}
			ModbusConfigPro cfgItem = (ModbusConfigPro)currRow.tag;
			// On a failed copy DialogResult is left unchanged, so the dialog closes without an OK
			// result.
			if (CopyVorlage(cfgItem))
			{
				DialogResult = DialogResult.OK;
			}
			
			Close();
		}
		
		void UpdateMsGrid1()
		{
			msGrid1.beginUpdate();

			MsGridUtils.Clear(msGrid1);
			MsGridUtils.SetDefault(msGrid1);
			MsGridUtils.Alternate(msGrid1, false);

			msGrid1.Text = LangUtils.Translate("ModbusPro.Allgemein");
			CGridColumnHeader h1 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Geraetetyp"));
			CGridColumnHeader h2 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Bezeichnung"));
			CGridColumnHeader h3 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Geraetebeschreibung"));
			CGridColumnHeader h4 = new CGridColumnHeader(LangUtils.Translate("ModbusPro.Datenpunktbeschreibung"));
			h1.minWidth = 120;
			msGrid1.columnHeaders.Add(h1);

			h2.minWidth = 120;
			msGrid1.columnHeaders.Add(h2);

			h3.minWidth = 120;
			msGrid1.columnHeaders.Add(h3);

			h4.minWidth = 120;
			msGrid1.columnHeaders.Add(h4);
			// Widens the row headers from the designer's 30 so that the row numbers and the
			// project separator text fit.
			msGrid1.rowHeadersWidth = 100;

			msGrid1.columnHeaders[0].minWidth = 120;
			msGrid1.columnHeaders[0].maxWidth = 200;
			
			MsGridUtils.OptimizeDataColumns(msGrid1);
			msGrid1.extendLastColumn();
			
			msGrid1.endUpdate();
		}
		
		void UpdateData()
		{
			MsGridUtils.ClearData(msGrid1);
			int rowNum = 0;
			
			CGridRow row;
			// With no entries, a single untagged placeholder row is shown; its four cells match
			// the four columns.
			if (ConfigListe.Count == 0)
			{
				row = new CGridRow("");
				CGridTextCell ctText = new CGridTextCell(LangUtils.Translate("GrafPro.MsGridTextNew"));
				msGrid1.rows.Add(row);
				row.cells.Add(ctText);
				row.cells.Add(new CGridTextCell());
				row.cells.Add(new CGridTextCell());
				row.cells.Add(new CGridTextCell());
				
			}
			else
			{
				int numVorlagen = 0;
				int numProjekte = 0;
				
				// The first pass adds only templates, so they always come before project devices
				// whatever the order in ConfigListe.
				foreach (ModbusConfigPro c in ConfigListe)
				{
					if (c.m_Typ == ModbusConfigPro.CfgTyp.Project) // Geräte aus dem Projekt
					{
						numProjekte++;
						continue;
					}
					if (c.m_Typ != ModbusConfigPro.CfgTyp.Vorlage) continue; // unbekannter Typ
					
					// Vorlage
 					row = new CGridRow((++rowNum).ToString());
					row.tag = c;
					CGridTextCell cGeraeteTyp = new CGridTextCell(c.GeraeteTyp);
					// Template names go through TranslateCond, while project device names are
					// shown exactly as stored.
					CGridTextCell cBezeichnung = new CGridTextCell(LangUtils.TranslateCond(c.Bezeichnung));
					CGridTextCell cXml  = new CGridTextCell(c.XmlFile);
					CGridTextCell cDpkt = new CGridTextCell(c.DpktFile);
					row.cells.Add(cGeraeteTyp);
					row.cells.Add(cBezeichnung);
					row.cells.Add(cXml);
					row.cells.Add(cDpkt);
					msGrid1.rows.Add(row);
					numVorlagen++;
				}
				MsGridUtils.OptimizeDataColumns(msGrid1);
				
				// Without project devices the grid holds only the templates.
				if (numProjekte == 0) return;
				// Projekte, falls es die gibt
				if (numVorlagen > 0)
				{
					// A separator row titled as the project section sits between templates and
					// project devices; with no templates the grid caption carries that title
					// instead.
					row = MsGridUtils.Leerzeile(msGrid1, false);
					row.text = LangUtils.Translate("ModbusPro.Projekt");
				}
				else msGrid1.Text = LangUtils.Translate("ModbusPro.Projekt");
				// Numbering restarts at 1 for the project section, so row numbers are not unique
				// across the grid.
				rowNum = 0;

				foreach (ModbusConfigPro c in ConfigListe)
				{
					if (c.m_Typ != ModbusConfigPro.CfgTyp.Project) continue; // Vorlagen schon erledigt, sonst unbekannter Typ 

					// Projektgerät
 					row = new CGridRow((++rowNum).ToString());
					row.tag = c;
					CGridTextCell cGeraeteTyp = new CGridTextCell(c.GeraeteTyp);
					CGridTextCell cBezeichnung = new CGridTextCell(c.Bezeichnung);
					CGridTextCell cXml  = new CGridTextCell(c.XmlFile);
					CGridTextCell cDpkt = new CGridTextCell(c.DpktFile);
					row.cells.Add(cGeraeteTyp);
					row.cells.Add(cBezeichnung);
					row.cells.Add(cXml);
					row.cells.Add(cDpkt);
					msGrid1.rows.Add(row);
				}
				MsGridUtils.OptimizeDataColumns(msGrid1);
	
			}

		}
		
		
		void msGrid1_MouseClick(object sender, MouseEventArgs e)
		{
			currRowIndex = GetCurrRowIndex(sender, e);
			CheckSelection(currRowIndex);
		}
		
		void msGrid1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			currRowIndex = GetCurrRowIndex(sender, e);
			CheckSelection(currRowIndex);
			
			if (m_ctrlOKButton.Enabled && (currRow != null) && (currRow.tag != null))
			{
				// Datenbankblock kopieren
				ModbusConfigPro cfgItem = (ModbusConfigPro)currRow.tag;
				if (CopyVorlage(cfgItem))
					DialogResult = DialogResult.OK;
				
				Close();
			}
		}
		
		void msGrid1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (currRow == null) return;
			if ((e.KeyChar == '\r') && m_ctrlOKButton.Enabled)
				m_ctrlOKButton_Click(sender, e);
		}
		
		/// <summary>
		/// Central selection rule: a negative index clears the pick, and a row whose first cell has
		/// an empty raw value cannot be picked either, which also disables OK.
		/// </summary>
		void CheckSelection(int index)
		{
			currRow = null;
			currRowIndex = index;
			if (currRowIndex < 0)
			{
				m_ctrlOKButton.Enabled = false;
				msGrid1.selectedRow = null;
			}
			else
			{
				currRow = msGrid1.rows[currRowIndex];
				
				string raw = MsGridUtils.GetRawValue(currRow.cells[0]);
				if (raw == "")
				{
					// Clears the grid's own highlight so that a non-selectable row does not look
					// selected.
					msGrid1.selectedRowIndex = -1;
					m_ctrlOKButton.Enabled = false;
					currRow = null;
				}
				else
					m_ctrlOKButton.Enabled = true;
				msGrid1.selectedRow = currRow;
			}
		}
		
		/// <summary>
		/// If neither config loads, the method returns before the grid is built and ConfigListe
		/// stays null.
		/// </summary>
		void LoadVorlagen()
		{
			modHwConfig = new ModbusHwConfig();
			modHwConfigPro = new ModbusHwConfig();

			string cfgpath = ModbusHwConfig.GetConfigPath();
			// The central template file always has this fixed name inside the config path.
			string cfgfile = cfgpath + "\\HWCONFIG.XML";
			string projpath = ModbusHwConfig.GetModbusProjPath();
			string projcfgfile = DriveUtil.XMLModbusProHwConfig();
				
			bool status = modHwConfig.Load(cfgfile);
			bool statusPro = modHwConfigPro.Load(projcfgfile);
			if (!status && !statusPro)
				return;

			
			List<XmlNode> modbusNodes = modHwConfig.GetModbusNodeList();
			if (modbusNodes != null)
			{
				geraeteListe = new ArrayList();
				foreach (XmlNode n in modbusNodes)
				{
					// Gathers the Geraet children of every Modbus node, so templates from several
					// nodes end up in one list.
					geraeteListe.AddRange(XmlUtil.FindChildren(n, "Geraet"));
				}
			}			
			geraeteNodePro = modHwConfigPro.GetModbusGeraete();
			if (geraeteNodePro != null)
				geraeteListePro = XmlUtil.FindChildren(geraeteNodePro, "Geraet");

			UpdateMsGrid1();
			ConfigListe = new List<ModbusConfigPro>();

			if (geraeteListe != null)
			{
				foreach (XmlNode n in geraeteListe)
				{
					ModbusConfigPro cfgItem = new ModbusConfigPro(ModbusConfigPro.CfgTyp.Vorlage, n);
					cfgItem.SrcPath = cfgpath;
					// Templates are copied from the config path into the project path.
					cfgItem.DstPath = DriveUtil.ModbusProjPath();
					cfgItem.SymbolPfad = modHwConfig.SymbolPfad;
					cfgItem.Init(modHwConfig);
					ConfigListe.Add(cfgItem);
				}
			}
			if (geraeteListePro != null)
			{
				foreach (XmlNode n in geraeteListePro)
				{
					ModbusConfigPro cfgItem = new ModbusConfigPro(ModbusConfigPro.CfgTyp.Project, n);
					cfgItem.SrcPath = projpath;
					cfgItem.DstPath = projpath;
					cfgItem.SymbolPfad = modHwConfigPro.SymbolPfad;
					cfgItem.Init(modHwConfigPro);
					ConfigListe.Add(cfgItem);
				}
			}
			UpdateData();
		}
		
		/// <summary>
		/// Copies the chosen entry's files into its DstPath under a new suffix and builds
		/// neuesGeraet. Returns false if the source files are missing, if no free suffix is found,
		/// or if the XML or data point copy fails; failures with the symbol files only show a
		/// message.
		/// </summary>
		bool CopyVorlage(ModbusConfigPro cfgItem)
		{
			string dn = "", bez = "", xmlName = "", dpktName = "", auxname = "", auxext = "", src = "";
			bool	ok = false;

			string dTyp = cfgItem.GeraeteTyp;
			string dBezeichnung = cfgItem.Bezeichnung;
			string dXmlfile = cfgItem.XmlFile;
			string dDpktfile = cfgItem.DpktFile;
			
			if (!cfgItem.SrcFilesExist()) return false;

			int ni1 = ModbusHwConfig.GetModbusNameIndex(dTyp, ref dn, ref auxname);
			int ni2 = ModbusHwConfig.GetModbusNameIndex(dBezeichnung, ref bez, ref auxname);
			int fi1 = ModbusHwConfig.GetModbusFileIndex(dXmlfile, ref xmlName, ref auxname, ref auxext);
			int fi2 = ModbusHwConfig.GetModbusFileIndex(dDpktfile, ref dpktName, ref auxname, ref auxext);
			
			// Takes the highest index found in the type, name and both file names and adds 1. For
			// example, indices 0, 2, 1 and 0 give i = 3, so the first suffix tried is "_3".
			int i = 0;
			if (ni1 > i) i = ni1;
			if (ni2 > i) i = ni2;
			if (fi1 > i) i = fi1;
			if (fi2 > i) i = fi2;
			i++;

			string addDN = "";
			// Tries up to 100 suffixes, from "_i" to "_(i+99)". A suffix is skipped when any
			// listed type already ends with it or when the destination file already exists.
			for (int n = 0; n < 100; n++)
			{
				addDN = string.Concat("_", (n + i).ToString());
				if (CheckVorlagen(dn + addDN)) continue;
				if (cfgItem.CheckDestFile(addDN)) continue;
				ok = true;
				break;
			}
			
			if (!ok)
			{
				MessageBox.Show("Vorlage kann nicht übernommen werden", "Modbus Vorlagen");
				return ok;
			}

			string dest1, dest2, fn, df;
			
			string newBez     = bez + addDN;
			
			// Splits the file name again into its base and extension so the suffix goes before the
			// extension; for example, base "dev" and extension ".xml" with "_3" give "dev_3.xml".
			ModbusHwConfig.GetModbusFileIndex(dXmlfile, ref src, ref auxname, ref auxext);
			dest1  = src + addDN + auxext;
			fn = cfgItem.DstPath + "\\" + dest1;
			
			ModbusHwConfig.GetModbusFileIndex(dDpktfile, ref src, ref auxname, ref auxext);
			dest2  = src + addDN + auxext;
			df = cfgItem.DstPath + "\\" + dest2;
			
			string hname1  = cfgItem.SrcPath + "\\" + dXmlfile;
			string hname2  = cfgItem.SrcPath + "\\" + dDpktfile;
			
			string status = ModbusHwConfig.CopyFile(hname1, fn);
			if (status == "")
				CopiedFiles.Add(fn);
			else
			{
				ok = false;
				MessageBox.Show(status, "Modbus Vorlagen");
			}
			
			status = ModbusHwConfig.CopyFile(hname2, df);
			if (status == "")
				CopiedFiles.Add(df);
			else
			{
				ok = false;
				MessageBox.Show(status, "Modbus Vorlagen");
			}
			
			// The image and symbol files are copied between the SymbolPfad folders below the
			// source and destination paths.
			string srcdir = cfgItem.SrcPath + "\\" + cfgItem.SymbolPfad;
			string dstdir = cfgItem.DstPath + "\\" + cfgItem.SymbolPfad;
				
			status = ModbusHwConfig.CopyFile(cfgItem.ImageFile, srcdir, dstdir);
			if (status != "")
				MessageBox.Show(status, "Modbus Vorlagen");
				
			status = ModbusHwConfig.CopyFile(cfgItem.SymbolFile, srcdir, dstdir);
			if (status != "")
				MessageBox.Show(status, "Modbus Vorlagen");
				
			status = ModbusHwConfig.CopyFile(cfgItem.FehlerSymbolFile, srcdir, dstdir);
			if (status != "")
				MessageBox.Show(status, "Modbus Vorlagen");
				
			status = ModbusHwConfig.CopyFile(cfgItem.AusfallSymbolFile, srcdir, dstdir);
			if (status != "")
				MessageBox.Show(status, "Modbus Vorlagen");
				
			status = ModbusHwConfig.CopyFile(cfgItem.SperrSymbolFile, srcdir, dstdir);
			if (status != "")
				MessageBox.Show(status, "Modbus Vorlagen");
				

			
			
			// Built even when a file copy above failed; the caller only sees it as valid through
			// DialogResult OK.
			neuesGeraet = new ModbusConfigPro(ModbusConfigPro.CfgTyp.Project,cfgItem);
			neuesGeraet.SrcPath = cfgItem.DstPath;
			neuesGeraet.DstPath = cfgItem.DstPath;
			
			neuesGeraet.GeraeteTyp = dn + addDN;
			neuesGeraet.Bezeichnung = newBez;
			neuesGeraet.XmlFile = dest1;
			neuesGeraet.DpktFile = dest2;
			
			return ok;
		}
		
		/// <summary>
		/// Returns null when no row lies at the mouse Y position.
		/// </summary>
		CGridRow GetCurrRow(object sender, MouseEventArgs e)
		{
			int index;
			CMSGrid grid = (CMSGrid)sender;
			index = grid.getRowAt(e.Y);
			if (index < 0) return null;
			return grid.rows[index];
		}
		
		int GetCurrRowIndex(object sender, MouseEventArgs e)
		{
			CMSGrid grid = (CMSGrid)sender;
			return grid.getRowAt(e.Y);
		}
		
		/// <summary>
		/// Matches by suffix against all items, templates and project devices alike, so "X_3" also
		/// counts as taken when "AX_3" exists.
		/// </summary>
		bool CheckVorlagen(string nameAdd)
		{
			foreach (ModbusConfigPro cfgItem in ConfigListe)
			{
				if (cfgItem.GeraeteTyp.EndsWith(nameAdd))
					return true;
			}
			return false;
		}
		
		void msGrid1_KeyDown(object sender, KeyEventArgs e)
		{
			// Takes the row from the focused cell position, so keyboard navigation goes through
			// the same selection rule as mouse clicks.
			CheckSelection(msGrid1.focusedCellPosition.Y);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// OK starts disabled and with DialogResult.None, so only the code sets an OK result, and
		/// only after a successful copy; Cancel returns Cancel on its own.
		/// </summary>
		private void InitializeComponent()
       	{
			CNotifyList <CGridColumnHeader>	ctrlGridColumnHeader1					= new CNotifyList<CGridColumnHeader>();
			CMSGridState						ctrlGridState							= new CMSGridState();
			CNotifyList<CGridRow>				ctrlGridRow								= new CNotifyList<CGridRow>();
			CNotifyList<int>					ctrlNotifyList								= new CNotifyList<int>();
			CNotifyList<CGridRow>				ctrlGridRow1							= new CNotifyList<CGridRow>();
			System.ComponentModel.ComponentResourceManager resources = 
				new System.ComponentModel.ComponentResourceManager(typeof(FormModbusProVorlagen));
			
			this.m_ctrlCancelButton = new Button();
			this.m_ctrlOKButton = new Button();
			this.msGrid1 = new CMSGrid();

			this.SuspendLayout();

			//
			// m_ctrlCancelButton
			//
			this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
			this.m_ctrlCancelButton.DialogResult = DialogResult.Cancel;
			this.m_ctrlCancelButton.Location = new System.Drawing.Point(688, 571);
			this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
			this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
			this.m_ctrlCancelButton.TabIndex = 8;
			this.m_ctrlCancelButton.Text = "Abbrechen";
			this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
			//
			// m_ctrlOKButton
			//
			this.m_ctrlOKButton.AccessibleName = "btnOK1";
			this.m_ctrlOKButton.DialogResult = DialogResult.None;
			this.m_ctrlOKButton.Enabled = false;
			this.m_ctrlOKButton.Location = new System.Drawing.Point(589, 571);
			this.m_ctrlOKButton.Name = "m_ctrlOKButton";
			this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
			this.m_ctrlOKButton.TabIndex = 7;
			this.m_ctrlOKButton.Text = "OK";
			this.m_ctrlOKButton.Click += new EventHandler(this.m_ctrlOKButton_Click);
			//
			// msGrid1
			//
			this.msGrid1.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
			this.msGrid1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.msGrid1.columnHeaderHeight = 22;
			this.msGrid1.columnHeaders = ctrlGridColumnHeader1;
			this.msGrid1.drawBorder = true;
			this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
			this.msGrid1.gridState = ctrlGridState;
			this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
			this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.msGrid1.Location = new System.Drawing.Point(6, 4);
			this.msGrid1.multiselect = false;
			this.msGrid1.Name = "msGrid1";
			this.msGrid1.rowBackColor = System.Drawing.Color.LightYellow;
			this.msGrid1.rowHeadersWidth = 30;
			this.msGrid1.rowHeight = 22;
			this.msGrid1.rows = ctrlGridRow;
			this.msGrid1.selectedRow = null;
			this.msGrid1.selectedRowIndex = -1;
			this.msGrid1.selectedRowIndexes = ctrlNotifyList;
			this.msGrid1.selectedRows = ctrlGridRow1;
			this.msGrid1.Size = new System.Drawing.Size(762, 561);
			this.msGrid1.TabIndex = 6;
			this.msGrid1.Text = "msGrid11";
			this.msGrid1.textFormatFlags = TextFormatFlags.Default;
			this.msGrid1.toolTip = null;
			this.msGrid1.toolTipText = "";
			this.msGrid1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseDoubleClick);
			this.msGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseClick);
			this.msGrid1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.msGrid1_KeyPress);
			this.msGrid1.KeyDown += new KeyEventHandler(msGrid1_KeyDown);

			//
			// FormModbusProVorlagen
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(773, 606);
			this.Controls.Add(this.m_ctrlCancelButton);
			this.Controls.Add(this.m_ctrlOKButton);
			this.Controls.Add(this.msGrid1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormModbusProVorlagen";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "FormModbusProVorlagen";
			
			
			this.Load += new System.EventHandler(this.FormModbusProVorlagen_Load);
			this.ResumeLayout(false);
		}
		

	} // end of class FormModbusProVorlagen
} // end of namespace
