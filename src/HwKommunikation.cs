/*
 * Runs a fixed dialog that sends raw commands to the CPU at one logical address and shows its
 * replies. The request buttons turn a request into a byte payload plus a numeric TypData through
 * SendCommand, store the returned transaction number in m_tn and disable the request buttons. A
 * 250 ms timer then polls the access manager for that transaction, renders the reply according to
 * its TypData and enables the buttons again. The access manager is created in Init on load and
 * deleted on closing; sending and polling both do nothing once it is null. A separate button
 * resets the symbol table to defaults over FTP, and the FTP progress lines reach the output box
 * through FtpResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.Ftp;
using IXRIRIO.GrafPro.HwConfigDlg;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.HwUtils.UploadViaFtp;
using IXRIRIO.GrafPro.SymTab;
using SA_Utils;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.SocketMessages;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Socket;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.HwForms
{
    /// <summary>
    /// Implements IWriteFtpResult so the FTP reset in btnWriteDefSymTab_Click can pass this form as
    /// the sink for its progress lines.
    /// </summary>
    public class HwKommunikation : Form, IWriteFtpResult
    {
        /// <summary>
        /// Logical address of the target CPU. Every SendCmd uses it, and it is also used for the IP
        /// lookup and the FTP reset.
        /// </summary>
        uint m_LogAdr;
        public HwKommunikation(uint LogAdr)
        {
            InitializeComponent();
            m_LogAdr = LogAdr;
        }






        private void HwKommunikation_Load(object sender, EventArgs e)
        {
            Init();
            // Selects the first TypData entry so btnSend_Click always finds a selected item after
            // load.
            listBox1.SelectedIndex = 0;
        }




        /// <summary>
        /// Per-form access handle. It is null before Init, if creation fails, and after
        /// FormClosing. SendCommand and the timer tick both check for null.
        /// </summary>
        AccessHandleCmdManager m_mgr = null;
        /// <summary>
        /// Transaction number of the one outstanding request. 0 means none. Each new send
        /// overwrites it, so only the latest request's reply is ever read.
        /// </summary>
        ulong m_tn = 0;

        public bool Init()
        {
            m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);
            if (m_mgr == null) return false;
            Text = LangUtils.Translate("$Testfunktionen");
            // Dummy Kommando an CPU, um die CPU-Version zu ermitteln


            StrList slCmd = new StrList("\n");

            // The request is built as a bracketed section with key=value lines and closes with
            // "[]". The lfdnr value comes from Environment.TickCount, so consecutive calls usually
            // carry different numbers.
            slCmd.Add(GpConvert.ToSection("0x84000000"));
            slCmd.Add("io_addr=0xFFFFFFFF");
            slCmd.Add("req=TYPE");
            slCmd.Add("lfdnr=" + Environment.TickCount.ToString());
            slCmd.Add("[]");
            m_tn = SendCommand(slCmd.ToString(), 0);
            // The timer is started only when the send succeeded. Nothing in this class stops it
            // again; later ticks simply return while m_tn is 0.
            if (m_tn != 0) tiCheckCpuResponse.Enabled = true;
            return true;
        }




        private void btnSend_Click(object sender, EventArgs e)
        {
            // LF setzen
            string strCmdL = textBox1.Text.Replace("\r\n", "\n");
            // TypData is the text before the first '=' in the selected item, e.g. "23" from
            // "23=KK_W_SYMSEC(TXT)". An item with no '=' or with '=' first gives pos < 1 and
            // nothing is sent.
            string sel = listBox1.Items[listBox1.SelectedIndex].ToString();
            int pos = sel.IndexOf("=");
            if (pos < 1) return;
            uint uiTypData = GpConvert.ToUInt(sel.Substring(0, pos));
            m_tn = SendCommand(strCmdL, uiTypData);
            // The buttons stay disabled until the timer tick sees the reply or a timeout. If the
            // send failed, they are left enabled.
            if (m_tn != 0) StatusButton(false);
        }

        private void btnHWRequest_Click(object sender, EventArgs e)
        {
            textBox1.Clear();
            // Forces the first list entry before reusing btnSend_Click, so this request always
            // goes out with the TypData parsed from "0 = KK_TXT (TXT)".
            listBox1.SelectedIndex = 0;
            textBox1.Text = GpConvert.ToSection("0x82000000");
            richTextBox1.Clear();
            btnSend_Click(sender, e);
        }



        private void btnAnlageInfo_Click(object sender, EventArgs e)
        {
            // Sends the section text with TypData 8, the same TypData the SYMSEC button uses, so
            // the tick shows the reply as plain text.
            m_tn = SendCommand(GpConvert.ToSection("0x01000000"), 8);
            if (m_tn != 0) StatusButton(false);
        }


        private void btnModulInfo_Click(object sender, EventArgs e)
        {
            textBox1.Text = "hwinfo.inf lesen";
            richTextBox1.Clear();
            // An empty payload is sent, so the request kind is given only by TypData 1.
            m_tn = SendCommand("", 1);
            if (m_tn != 0) StatusButton(false);
            // Enables the polling timer explicitly, even if the send failed, unlike the other
            // request buttons.
            tiCheckCpuResponse.Enabled = true;
        }

        private void btn_KK_STATUS_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 7);
            if (m_tn != 0) StatusButton(false);
        }

        private void btn_KK_SYMSEC_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 8);
            if (m_tn != 0) StatusButton(false);
        }

        private void btn_KK_6610INF_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 4);
            if (m_tn != 0) StatusButton(false);
        }

        private void btn_KK_R_CONFERR_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 12);
            if (m_tn != 0) StatusButton(false);
        }

        private void btn_Rd_Symtab_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 2);
            if (m_tn != 0) StatusButton(false);
        }


        private void btn_Rd_dyn_Symtab_Click(object sender, EventArgs e)
        {
            richTextBox1.Clear();
            m_tn = SendCommand("", 13);
            if (m_tn != 0) StatusButton(false);
        }



        private void btnClose_Enter(object sender, EventArgs e)
        {
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Callback for FTP progress. Trim strips any trailing CR or LF, so a non-empty message
        /// always gets one CR appended; each CR then becomes CRLF for the box. Example: "PASS
        /// secret" becomes "PASS *****\r", which is shown as "PASS *****\r\n".
        /// </summary>
        public void FtpResult(string strMessage)
        {
            strMessage = strMessage.Trim();
            if (strMessage.Length > 0)
            {
                if (strMessage.StartsWith("PASS")) strMessage = "PASS *****";
                if (strMessage[strMessage.Length - 1] != '\r') strMessage += "\r";
                richTextBox1.Text += strMessage.Replace("\r", "\r\n");
            }
        }


        private void btnWriteDefSymTab_Click(object sender, EventArgs e)
        {
            string ipadr = "";
            IProjektDaten pd = E33_Utils.GrafPro.Globals.AppForm as IProjektDaten;
            // Without project data the IP stays empty, so after confirming, the check below skips
            // the upload.
            if (pd != null) ipadr = pd.GetIpAdrFromLogAdr(m_LogAdr);
            string hdrtxt  = LangUtils.Translate("DefSymtab_Hdr", m_LogAdr.ToString(), ipadr);
            var res = MessageBox.Show(LangUtils.Translate("DefSymtab_Frage"), hdrtxt, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (res != DialogResult.Yes) return;
            //
            if ((ipadr.Length > 0) && (ipadr != "0.0.0.0"))
            {
                richTextBox1.Text = "";
                // "d2" pads the address to two digits, e.g. 3 becomes "03".
                richTextBox1.Text += "Onl_AnlagenName-SymTab durch Default-SymTab ersetzen --- CPU LogAdr: " + m_LogAdr.ToString("d2") + "\r\n";
                // Passes this form as the result writer, so FtpResult appends the FTP dialogue
                // while the reset runs. Any non-blank error text returned is shown in a message
                // box.
                var errTxt = UploadFiles_66xx.WerkseinstellungCpuModulViaFtp(m_LogAdr, Registry.Daten.FTPtransmission_Timeout, this);
                if (errTxt.Trim().Length > 0) MessageBox.Show("Error Reset to Defaultsymtab (Werkseinstellung): " + errTxt);
            }
        }



        private void richTextBox1_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the output clears it.
            richTextBox1.Clear();
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void HwKommunikation_FormClosing(object sender, FormClosingEventArgs e)
        {
            CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
            // Clearing the field makes any further timer tick or SendCommand return at once
            // instead of using the deleted manager.
            m_mgr = null;
            // Blocks the UI thread for the configured time after the manager is deleted.
            Thread.Sleep(Registry.Daten.WaitAfterDeleteAccessManager);
        }

        /// <summary>
        /// Returns the transaction number when SendCmd reports no error, otherwise 0. A null
        /// manager also gives 0, so callers treat 0 as "nothing sent" and leave the buttons
        /// enabled.
        /// </summary>
        private ulong SendCommand(string strCmd, uint uiTypData)
        {
            byte[] arrCmd = GpConvert.ToByteArr(strCmd);
            if (m_mgr == null) return 0;
            var tn = m_mgr.SendCmd(m_LogAdr, 0, uiTypData, arrCmd);
            if (tn.ERROR.Length == 0)
            {
                return tn.TN;
            }
            return 0;
        }


        private void tiCheckCpuResponse_Tick(object sender, EventArgs e)
        {
            if (m_mgr == null) return;
            if (m_tn == 0) return;
            TcpProtData              data = null;
            CpuConnectionManager.ReadDataState stat = m_mgr.ReadData(ref data, m_tn);
            if (stat == CpuConnectionManager.ReadDataState.Pending)
            {
                return;
            }
            else if (stat == CpuConnectionManager.ReadDataState.Ready)
            {
                // The transaction is cleared before the reply is processed, so later ticks do not
                // read it again.
                m_tn = 0;
                if (data.ErrorText.Length == 0)
                {
                    uint dataSize = data.RecTkata.nData;
                    // A reply without data shows nothing new, but ends the wait like any other.
                    if (dataSize == 0)
                    {
                        StatusButton(true);
                        return;
                    }
                    // A TypData value with no case here displays nothing, but the buttons are
                    // still enabled below.
                    switch (data.RecTkata.TypData)
                    {
                        case 0:     // KK_txt
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        // Parameter-Sektion der hwinfo.inf
                        case 1 :    // KK_HWINFO
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        // statische sektion der symtab
                        case 2:     // KK_R_SYMTAB
                            var strLstStsymtab = new List<string>();
                            SaPropertyList proplstSymtab = null;
                            // When the static conversion returns false, the lines it collected are
                            // shown first, followed by a separator. Any property list it produced
                            // is appended either way.
                            if (!CreateSymTab.ConvertStaticSymTabToGP(strLstStsymtab, ref proplstSymtab, data.Data))
                            {
                                var sbuf = new System.Text.StringBuilder();
                                foreach (string item in strLstStsymtab) sbuf.AppendLine(item);
                                sbuf.AppendLine("");
                                sbuf.AppendLine("-----------------");
                                sbuf.AppendLine("");
                                richTextBox1.Text = sbuf.ToString();
                            }
                            if (proplstSymtab != null)
                            {
                                var strList = proplstSymtab.ToStrList_WithExtraLineAfterSection();
                                richTextBox1.Text += strList.ToString();
                            }
                            break;

                        case 13:     // KK_R_DYNSYMTAB
                            string xmlMessage_In  = "";
                            SaPropertyList proplstDynSymtab = null;
                            // On failure the user gets a message with the reply's LogAdr and the
                            // XML text. Any property list produced is still appended to the
                            // output, which the button cleared before sending.
                            if (!CreateSymTab.ConvertDynamicSymTabToGP(ref xmlMessage_In, ref proplstDynSymtab, data.Data))
                            {
                              // CPU-Firmware unterstützt noch keine dynamische SymTab
                              var errorMessage_In = LangUtils.Translate("GrafPro.ConvertDynamicSymTabToGP_ErrTxt1", data.LogAdr.ToString(), xmlMessage_In);
                              MessageBox.Show(errorMessage_In, LangUtils.Translate("GrafPro.FullTitle"));
                            }
                            if (proplstDynSymtab != null)
                            {
                              var strList = proplstDynSymtab.ToStrList_WithExtraLineAfterSection();
                              richTextBox1.Text += strList.ToString();
                            }
                            break;


                        case 3:     // KK_W_SYMTAB
                            break;
                        case 4:     // KK_R_INFO
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        // Parameter-Sektion der 6610cfg.inf
                        case 5: // KK_TXT_63xx_510  Tausch Datenpunkte bei Firmwareänderung 5.x --> 6.x
                        // Cases 5 and 6 share this text display.
                        case 6: // KK_R_CONF
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        case 7:
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        case 8:
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        case 23:
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                            // TypData 12 is the value sent by the Conf Fehler button.
                            case 12:
                            richTextBox1.Text = GpConvert.FromByteArray(data.Data);
                            break;
                        // Fehlerlog von allen Tasks
                        case 11:    // KK_RL_INFO
                            // The log cases prefix the text with the level name and a newline.
                            richTextBox1.Text = "INFO\n" + GpConvert.FromByteArray(data.Data);
                            break;
                        case 10:    // KK_RL_WARNING
                            richTextBox1.Text = "WARNING\n" + GpConvert.FromByteArray(data.Data);
                            break;
                        case 9:     // KK_RL_ERROR
                            richTextBox1.Text = "ERROR\n" + GpConvert.FromByteArray(data.Data);
                            break;
                    }
                }
                else
                {
                    // A reply that carries an error text is written to the event log and is not
                    // shown in the dialog.
                    SaEventLog.Do.WriteLog(System.Reflection.MethodBase.GetCurrentMethod(), System.Diagnostics.EventLogEntryType.Error, data.ErrorText);
                }
            }
            else if (stat == CpuConnectionManager.ReadDataState.Timeout)
            {
                // The timeout case shows a marker only. m_tn is not reset here, and the buttons
                // are enabled below.
                richTextBox1.Text = "TIMEOUT ... ";
            }
            // Reached for Ready and Timeout alike, and for any other non-Pending state, so every
            // finished poll enables the buttons again.
            StatusButton(true);
        }





        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Designer layout. The listBox1 items set the TypData choices that btnSend_Click parses.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnHWRequest = new System.Windows.Forms.Button();
            this.btnModulInfo = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_KK_6610INF = new System.Windows.Forms.Button();
            this.btn_KK_STATUS = new System.Windows.Forms.Button();
            this.tiCheckCpuResponse = new System.Windows.Forms.Timer(this.components);
            this.btnRConfErr = new System.Windows.Forms.Button();
            this.btnAnlageInfo = new System.Windows.Forms.Button();
            this.btnWriteDefSymTab = new System.Windows.Forms.Button();
            this.btn_Rd_Symtab = new System.Windows.Forms.Button();
            this.btn_Rd_dyn_Symtab = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 12);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(567, 471);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.richTextBox1.WordWrap = false;
            this.richTextBox1.DoubleClick += new System.EventHandler(this.richTextBox1_DoubleClick);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 520);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(188, 81);
            this.textBox1.TabIndex = 1;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(434, 520);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(107, 26);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "Senden";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnHWRequest
            // 
            this.btnHWRequest.Location = new System.Drawing.Point(585, 12);
            this.btnHWRequest.Name = "btnHWRequest";
            this.btnHWRequest.Size = new System.Drawing.Size(115, 26);
            this.btnHWRequest.TabIndex = 4;
            this.btnHWRequest.Text = "Hardwareausbau";
            this.btnHWRequest.UseVisualStyleBackColor = true;
            this.btnHWRequest.Click += new System.EventHandler(this.btnHWRequest_Click);
            // 
            // btnModulInfo
            // 
            this.btnModulInfo.Location = new System.Drawing.Point(585, 55);
            this.btnModulInfo.Name = "btnModulInfo";
            this.btnModulInfo.Size = new System.Drawing.Size(115, 26);
            this.btnModulInfo.TabIndex = 5;
            this.btnModulInfo.Text = "Hardware-Info";
            this.btnModulInfo.UseVisualStyleBackColor = true;
            this.btnModulInfo.Click += new System.EventHandler(this.btnModulInfo_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Items.AddRange(new object[] {
            "0 = KK_TXT (TXT)",
            "1 = KK_HWINFO  (TXT)",
            "4= KK_INFO (TXT)",
            "5 = KK_R_CONF (TXT)",
            "7 = KK_STATUS (TXT)",
            "8 = KK_R_SYMSEC (TXT)",
            "23=KK_W_SYMSEC(TXT)"});
            this.listBox1.Location = new System.Drawing.Point(215, 520);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(198, 82);
            this.listBox1.TabIndex = 6;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 498);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Kommando";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(212, 498);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "TypData";
            // 
            // btn_KK_6610INF
            // 
            this.btn_KK_6610INF.Location = new System.Drawing.Point(585, 141);
            this.btn_KK_6610INF.Name = "btn_KK_6610INF";
            this.btn_KK_6610INF.Size = new System.Drawing.Size(115, 26);
            this.btn_KK_6610INF.TabIndex = 9;
            this.btn_KK_6610INF.Text = "6610-Info";
            this.btn_KK_6610INF.UseVisualStyleBackColor = true;
            this.btn_KK_6610INF.Click += new System.EventHandler(this.btn_KK_6610INF_Click);
            // 
            // btn_KK_STATUS
            // 
            this.btn_KK_STATUS.Location = new System.Drawing.Point(585, 184);
            this.btn_KK_STATUS.Name = "btn_KK_STATUS";
            this.btn_KK_STATUS.Size = new System.Drawing.Size(115, 26);
            this.btn_KK_STATUS.TabIndex = 10;
            this.btn_KK_STATUS.Text = "Programmstatus";
            this.btn_KK_STATUS.UseVisualStyleBackColor = true;
            this.btn_KK_STATUS.Click += new System.EventHandler(this.btn_KK_STATUS_Click);
            // 
            // tiCheckCpuResponse
            // 
            this.tiCheckCpuResponse.Interval = 250;
            this.tiCheckCpuResponse.Tick += new System.EventHandler(this.tiCheckCpuResponse_Tick);
            // 
            // btnRConfErr
            // 
            this.btnRConfErr.Location = new System.Drawing.Point(585, 227);
            this.btnRConfErr.Name = "btnRConfErr";
            this.btnRConfErr.Size = new System.Drawing.Size(115, 26);
            this.btnRConfErr.TabIndex = 13;
            this.btnRConfErr.Text = "Conf Fehler";
            this.btnRConfErr.UseVisualStyleBackColor = true;
            this.btnRConfErr.Click += new System.EventHandler(this.btn_KK_R_CONFERR_Click);
            // 
            // btnAnlageInfo
            // 
            this.btnAnlageInfo.Location = new System.Drawing.Point(585, 98);
            this.btnAnlageInfo.Name = "btnAnlageInfo";
            this.btnAnlageInfo.Size = new System.Drawing.Size(115, 26);
            this.btnAnlageInfo.TabIndex = 14;
            this.btnAnlageInfo.Text = "Anlage-Info";
            this.btnAnlageInfo.UseVisualStyleBackColor = true;
            this.btnAnlageInfo.Click += new System.EventHandler(this.btnAnlageInfo_Click);
            // 
            // btnWriteDefSymTab
            // 
            this.btnWriteDefSymTab.Location = new System.Drawing.Point(585, 356);
            this.btnWriteDefSymTab.Name = "btnWriteDefSymTab";
            this.btnWriteDefSymTab.Size = new System.Drawing.Size(115, 26);
            this.btnWriteDefSymTab.TabIndex = 15;
            this.btnWriteDefSymTab.Text = "Werkseinstellungen";
            this.btnWriteDefSymTab.UseVisualStyleBackColor = true;
            this.btnWriteDefSymTab.Click += new System.EventHandler(this.btnWriteDefSymTab_Click);
            // 
            // btn_Rd_Symtab
            // 
            this.btn_Rd_Symtab.Location = new System.Drawing.Point(585, 270);
            this.btn_Rd_Symtab.Name = "btn_Rd_Symtab";
            this.btn_Rd_Symtab.Size = new System.Drawing.Size(115, 26);
            this.btn_Rd_Symtab.TabIndex = 16;
            this.btn_Rd_Symtab.Text = "Lies Symtab";
            this.btn_Rd_Symtab.UseVisualStyleBackColor = true;
            this.btn_Rd_Symtab.Click += new System.EventHandler(this.btn_Rd_Symtab_Click);
            // 
            // btn_Rd_dyn_Symtab
            // 
            this.btn_Rd_dyn_Symtab.Location = new System.Drawing.Point(585, 313);
            this.btn_Rd_dyn_Symtab.Name = "btn_Rd_dyn_Symtab";
            this.btn_Rd_dyn_Symtab.Size = new System.Drawing.Size(115, 26);
            this.btn_Rd_dyn_Symtab.TabIndex = 17;
            this.btn_Rd_dyn_Symtab.Text = "Lies dyn.  Symtab";
            this.btn_Rd_dyn_Symtab.UseVisualStyleBackColor = true;
            this.btn_Rd_dyn_Symtab.Click += new System.EventHandler(this.btn_Rd_dyn_Symtab_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(585, 520);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(107, 26);
            this.btnClose.TabIndex = 18;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.Enter += new System.EventHandler(this.btnClose_Enter);
            // 
            // HwKommunikation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 613);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btn_Rd_dyn_Symtab);
            this.Controls.Add(this.btn_Rd_Symtab);
            this.Controls.Add(this.btnWriteDefSymTab);
            this.Controls.Add(this.btnAnlageInfo);
            this.Controls.Add(this.btnRConfErr);
            this.Controls.Add(this.btn_KK_STATUS);
            this.Controls.Add(this.btn_KK_6610INF);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.btnModulInfo);
            this.Controls.Add(this.btnHWRequest);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HwKommunikation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HwKommunikation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HwKommunikation_FormClosing);
            this.Load += new System.EventHandler(this.HwKommunikation_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        private      RichTextBox             richTextBox1;
        private      TextBox                 textBox1;
        private      Button                  btnSend;
        private      Button                  btnHWRequest;
        private      Button                  btnModulInfo;
        private      ListBox                 listBox1;
        private      Label                   label1;
        private      Label                   label2;
        private      Button                  btn_KK_6610INF;
        private      Button                  btn_KK_STATUS;
        /// <summary>
        /// Polling timer with a 250 ms interval, set in InitializeComponent. It is started by Init
        /// or by the Modul-Info button.
        /// </summary>
        private      System.Windows.Forms.Timer tiCheckCpuResponse;
        private      Button                  btnRConfErr;
        private      System.ComponentModel.IContainer   components = null;
        private      Button                  btnAnlageInfo;
        private      Button                  btnWriteDefSymTab;
        private      Button                  btn_Rd_Symtab;
        private      Button                  btn_Rd_dyn_Symtab;
        private      Button                  btnClose;

        /// <summary>
        /// Enables or disables every request button together. btnClose is not included, so the
        /// dialog can still be closed while a request is pending.
        /// </summary>
        public void StatusButton(bool bStat)
        {
            btnSend.Enabled = bStat;
            btnHWRequest.Enabled = bStat;
            btnModulInfo.Enabled = bStat;
            btn_KK_6610INF.Enabled = bStat;
            btn_KK_STATUS.Enabled = bStat;
            btnRConfErr.Enabled = bStat;
            btnAnlageInfo.Enabled = bStat;
            btnWriteDefSymTab.Enabled = bStat;
            btn_Rd_Symtab.Enabled = bStat;
            btn_Rd_dyn_Symtab.Enabled = bStat;
        }
        #endregion
    }
}
