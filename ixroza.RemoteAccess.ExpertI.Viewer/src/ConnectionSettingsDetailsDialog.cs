using System;
using System.Drawing;
using System.Windows.Forms;

using ixroza.RemoteAccess.ExpertI.Internal.Security;

using LibResources = ixroza.RemoteAccess.ExpertI.Resources;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Adds a connection (no setting given) or edits one: name, server and quality. OK writes the
    /// values into Settings, which is the given setting itself when one is edited.
    /// </summary>
    internal class ConnectionSettingsDetailsDialog : DialogFrame
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ConnectionSettingsDetailsDialog));

        private readonly TextBox edtName = new TextBox();
        private readonly TextBox edtServer = new TextBox();
        private readonly RadioButton[] myQualityButtons = new RadioButton[3];
        private readonly Button btnOK;

        internal ConnectionSetting Settings { get; private set; }

        internal ConnectionSettingsDetailsDialog(ConnectionSetting setting, DeploymentContext context, FontAndColorHandler fontAndColorHandler)
            : base(fontAndColorHandler, new Size(498, 188), true, RemoteViewerVncPanel.ID_CONNECTSETTINGSDETAILSDIALOGSHOWN, RemoteViewerVncPanel.ID_CONNECTSETTINGSDETAILSDIALOGCLOSED, RemoteAccessConstants.ConnectHelpID)
        {
            using (new RVTrace(myTraceDomain, "ConnectionSettingsDetailsDialog"))
            {
                Name = "ConnectionSettingsDetailsDialog";
                // A new entry starts empty with high quality (the first value), as the INI import does.
                Settings = setting ?? new ConnectionSetting();
                lblTitle.Text = Text = setting == null ? LibResources.CONNSETTING_NEWSETTING_CAPTION : LibResources.CONNSETTING_EDITSETTING_CAPTION;
                // The help button is shown only when a deployment context is given.
                btnDlgHelp.Visible = context != default(DeploymentContext);

                AddField(LibResources.CONNSETTING_SETTINGDETAILS_NAME, edtName, 20, Settings.Name);
                AddField(LibResources.CONNSETTING_SETTINGDETAILS_SERVER, edtServer, 60, Settings.Server);
                edtName.Name = "edtName";
                edtServer.Name = "edtServer";

                AddLabel(LibResources.CONNSETTING_SETTINGDETAILS_QUALITYLABEL, 100);
                string[] qualityTexts = { LibResources.CONNSETTING_SETTINGDETAILS_QUALITYHIGH, LibResources.CONNSETTING_SETTINGDETAILS_QUALITYMEDIUM, LibResources.CONNSETTING_SETTINGDETAILS_QUALITYLOW };
                for (int i = 0; i < myQualityButtons.Length; i++)
                {
                    // The buttons follow QualityValues: High, Medium, Low. A custom quality
                    // checks none and stays unless one is chosen.
                    myQualityButtons[i] = new RadioButton
                    {
                        Text = qualityTexts[i],
                        Location = new Point(197 + (i * 98), 100),
                        Size = new Size(96, 24),
                        Checked = (int)Settings.Quality == i
                    };
                    fontAndColorHandler.SetStandardTextStyle(myQualityButtons[i]);
                    pnlContent.Controls.Add(myQualityButtons[i]);
                }

                btnOK = AddFooterButton(LibResources.MSGBOX_BTN_OK, DialogResult.OK, 100);
                CancelButton = AddFooterButton(LibResources.MSGBOX_BTN_CANCEL, DialogResult.Cancel, 260);
                AcceptButton = btnOK;
                // Only this handler writes Settings, so Cancel leaves an edited setting unchanged.
                btnOK.Click += btnOK_Click;
                edtName.TextChanged += (sender, e) => UpdateOkButton();
                edtServer.TextChanged += (sender, e) => UpdateOkButton();
                // This runs once for the prefilled values, so a new entry opens with OK disabled.
                UpdateOkButton();
            }
        }

        private void AddLabel(string text, int top)
        {
            // The label spans top - 9 to top + 31, so its middle at top + 11 matches the middle of
            // the 22-pixel field.
            Label label = new Label { Text = text, Location = new Point(3, top - 9), Size = new Size(185, 40), TextAlign = ContentAlignment.MiddleRight };
            myFontAndColorHandler.SetStandardTextStyle(label);
            pnlContent.Controls.Add(label);
        }

        private void AddField(string labelText, TextBox textBox, int top, string value)
        {
            AddLabel(labelText, top);
            // The borderless box sits centred on its coloured background panel, as in
            // AuthenticationDialog.
            Panel background = new Panel { Location = new Point(197, top), Size = new Size(280, 22) };
            textBox.BorderStyle = BorderStyle.None;
            textBox.Text = value;
            myFontAndColorHandler.SetTextBoxStyle(textBox, background);
            // This centres the box vertically on the 22-pixel panel, for example a 16-pixel box at
            // top 20 lands at 20 + 11 - 8 = 23. Horizontally, x 199 and width 276 leave 2 pixels
            // of panel on each side of 197..477.
            textBox.SetBounds(199, top + (background.Height / 2) - (textBox.Height / 2), 276, textBox.Height);
            // The box is added before its background because earlier controls lie higher in
            // z-order, which keeps the box in front of the panel.
            pnlContent.Controls.Add(textBox);
            pnlContent.Controls.Add(background);
        }

        private void UpdateOkButton()
        {
            // Text made only of whitespace is rejected, so the trimmed values saved on OK are
            // never empty.
            btnOK.Enabled = !string.IsNullOrWhiteSpace(edtName.Text) && !string.IsNullOrWhiteSpace(edtServer.Text);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnOK_Click"))
            {
                Settings.Name = edtName.Text.Trim();
                Settings.Server = edtServer.Text.Trim();
                for (int i = 0; i < myQualityButtons.Length; i++)
                {
                    if (myQualityButtons[i].Checked)
                    {
                        // The buttons share one panel, so at most one is checked, and its index is
                        // the enum value.
                        Settings.Quality = (ConnectionSetting.QualityValues)i;
                    }
                }
            }
        }
    }
}
