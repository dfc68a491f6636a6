/*
 * Shows the saved connection settings as a scrollable list of row panels, lets the user select,
 * reorder, add, edit or remove entries, and hands the chosen entry on for authentication. The
 * constructor reads the stored settings, builds one ConnInfoView row per setting, and pads the
 * list with empty placeholder rows until the visible area is filled. mySettings holds only real
 * entries in display order, while lstConnections.Controls holds those same panels first, then the
 * placeholders. The move, add and remove handlers keep both collections in step and then persist
 * the order with SaveState. A custom scrollbar's Value chooses which child rows are visible, and
 * key presses are routed from ProcessCmdKey into HandleCmdKey.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Text;

using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using ixroza.RemoteAccess.ExpertI.Internal.Security;

using Resources = ixroza.RemoteAccess.ExpertI.Viewer.Resources;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    internal class ConnectControl : UserControl
    {
        /// <summary>
        /// Height of one row in pixels. Each row also has a 1-pixel top margin, so it takes 21
        /// pixels of list height.
        /// </summary>
        private const int CONNECTION_SETTING_HEIGHT = 20;
        /// <summary>
        /// Windows message ids. ProcessCmdKey only schedules key handling for these two messages.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        /// <summary>
        /// Raised when the user has chosen an item from the list.
        /// </summary>
        internal event EventHandler<ConnectionInfo> AuthenticationRequired;

        /// <summary>
        /// Raised when the control wants to close
        /// </summary>
        internal event EventHandler Cancel;

        /// <summary>
        /// Raised when the user requests help
        /// </summary>
        internal event EventHandler<RemoteAccessDialogHelpEventArgs> RemoteAccessHelpRequested;

        /// <summary>
        /// Window handle passed on to the details dialogs opened by the edit and add buttons.
        /// </summary>
        internal IntPtr WindowHost { get; set; }
        internal ToolTip TooltipControl
        {
            get { return toolTip1; }
        }

        /// <summary>
        /// Shared trace domain; every traced method wraps its body in an RVTrace using block with
        /// its own name.
        /// </summary>
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ConnectControl));

        /// <summary>
        /// A single ConnectionInfo reused for each connect request; AskForPassword overwrites its
        /// fields, and its Context is handed to the details dialogs.
        /// </summary>
        private ConnectionInfo myConnInfo;
        /// <summary>
        /// Number of rows that fit in the list, computed once in the constructor; it drives
        /// placeholder padding, scrollbar visibility and the range of shown rows.
        /// </summary>
        private int myNumOfVisibleItems;
        /// <summary>
        /// Its Value is the index of the first visible child of lstConnections, as used by
        /// MarkAllVisibleItemsAsVisible.
        /// </summary>
        private ixroza.RemoteAccess.ExpertI.Internal.Connect.VScrollBar myConnectionListScrollbar;
        private FontAndColorHandler myFontAndColorHandler;

        private IContainer components;
        private Panel pnlContent;
        private Button btnConnect;
        private Button btnCancel;
        private Panel pnlFooter;
        private Panel btnMoveUp;
        private Panel btnEdit;
        private Panel btnRemove;
        private Panel btnAddItem;
        private Panel btnMoveDown;
        private Label lblColTitleQuality;
        private Label lblColTitleConnection;
        private FlowLayoutPanel lstConnections;
        private ToolTip toolTip1;

        #region Interface

        /// <summary>
        /// Convenience constructor that builds a fresh ConnectionInfo from the deployment context.
        /// </summary>
        internal ConnectControl(FontAndColorHandler fontAndColorHandler, DeploymentContext context)
            :
        this(fontAndColorHandler, new ConnectionInfo(context))
        {
        }

        internal ConnectControl (FontAndColorHandler fontAndColorHandler, ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "ConnectControl"))
            {

                // Checked first, so nothing is built for a null argument.
                if (connInfo == null)
                {
                    throw new ArgumentNullException("connInfo");
                }
                myConnInfo = connInfo;
                myFontAndColorHandler = fontAndColorHandler;

                // Must run before the styling and tooltip calls below, because they use the
                // controls it creates.
                InitializeComponent();
                SHUI.RoundElementUpperRight(lblColTitleQuality);
                SHUI.RoundElementUpperLeft(lblColTitleConnection);

                myFontAndColorHandler.SetButtonStyle(btnCancel, btnConnect);
                myFontAndColorHandler.SetListConnectionStyle(lstConnections, lblColTitleConnection, lblColTitleQuality);
                fontAndColorHandler.SetWorkAreaStyle(pnlContent);
                myFontAndColorHandler.SetToolsButtonToolTipStyle (toolTip1);

                btnCancel.Text = Resources.CLIENT_CLOSE_BUTTON;
                // The Close button only raises the Cancel event; the host decides what closing
                // means.
                btnCancel.Click += delegate(Object sender, EventArgs ev)
                {
                    RaiseCancelEvent();
                };

                btnConnect.Text = Resources.CLIENT_CONNECT_BUTTON;


                lblColTitleConnection.Text = ixroza.RemoteAccess.ExpertI.Resources.LISTHEADER_CONNECTION;
                lblColTitleQuality.Text = ixroza.RemoteAccess.ExpertI.Resources.LISTHEADER_QUALITY;

                System.Resources.ResourceManager tooltipResource = RemoteAccessSettings.CreateTooltipResourceManager ();
                toolTip1.SetToolTip (btnMoveUp, tooltipResource.GetString (RemoteAccessConstants.ToolsButtonMoveUpTooltipHelpID));
                toolTip1.SetToolTip (btnMoveDown, tooltipResource.GetString (RemoteAccessConstants.ToolsButtonMoveDownTooltipHelpID));
                toolTip1.SetToolTip (btnRemove, tooltipResource.GetString (RemoteAccessConstants.ToolsButtonRemoveItemTooltipHelpID));
                toolTip1.SetToolTip (btnEdit, tooltipResource.GetString (RemoteAccessConstants.ToolsButtonEditItemTooltipHelpID));
                toolTip1.SetToolTip (btnAddItem, tooltipResource.GetString (RemoteAccessConstants.ToolsButtonAddItemTooltipHelpID));
                btnAddItem.BackgroundImage = ixroza.RemoteAccess.ExpertI.Resources.ExpertIAddItem;

                // The designer creates move up, move down, remove and edit disabled, so they start
                // with their disabled images. Each EnabledChanged handler swaps in the matching
                // image whenever SelectItem or the button handlers change the state.
                btnMoveUp.BackgroundImage = ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowUpDisabled;
                btnMoveUp.EnabledChanged += delegate(Object sender, EventArgs ev)
                {
                    btnMoveUp.BackgroundImage = ((Control)sender).Enabled ? ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowUp : ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowUpDisabled;
                };

                btnMoveDown.BackgroundImage = ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowDownDisabled;
                btnMoveDown.EnabledChanged += delegate(Object sender, EventArgs ev)
                {
                    btnMoveDown.BackgroundImage = ((Control)sender).Enabled ? ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowDown : ixroza.RemoteAccess.ExpertI.Resources.ExpertIArrowDownDisabled;
                };

                btnRemove.BackgroundImage = ixroza.RemoteAccess.ExpertI.Resources.ExpertIRemoveDisabled;
                btnRemove.EnabledChanged += delegate(Object sender, EventArgs ev)
                {
                    btnRemove.BackgroundImage = ((Control)sender).Enabled ? ixroza.RemoteAccess.ExpertI.Resources.ExpertIRemove : ixroza.RemoteAccess.ExpertI.Resources.ExpertIRemoveDisabled;
                };

                btnEdit.BackgroundImage = ixroza.RemoteAccess.ExpertI.Resources.ExpertIEditItemDisabled;
                btnEdit.EnabledChanged += delegate(Object sender, EventArgs ev)
                {
                    btnEdit.BackgroundImage = ((Control)sender).Enabled ? ixroza.RemoteAccess.ExpertI.Resources.ExpertIEditItem : ixroza.RemoteAccess.ExpertI.Resources.ExpertIEditItemDisabled;
                };

                // this is used for scroll handling purposes
                myNumOfVisibleItems = lstConnections.Height / (CONNECTION_SETTING_HEIGHT + 1);

                // fill the list
                int indexInList = 0;
                // Real settings are added in stored order at child positions 0, 1, 2 and so on,
                // and each view is kept in mySettings.
                foreach (ConnectionSetting setting in ConnectionSetting.ReadConnectionSettings())
                {
                    mySettings.Add(AddConnectionItem(setting, indexInList++));
                }

                // Pads with placeholder rows that are not added to mySettings. With 3 settings and
                // 12 visible rows, this adds 9 empty rows at positions 3 to 11.
                for (int i = mySettings.Count; i < myNumOfVisibleItems; i++)
                {
                    AddConnectionItem(null, indexInList++);
                }

                // Names must be assigned after all rows exist, because the visible and invisible
                // counters run over the whole child list.
                RefreshItemNames();

                // The scrollbar takes the list's top and height, and is then placed against the
                // list's right edge.
                myConnectionListScrollbar = 
                    new ixroza.RemoteAccess.ExpertI.Internal.Connect.VScrollBar
                    {
                        Top = lstConnections.Top,
                        Height = lstConnections.Height,
                        BackColor = pnlContent.BackColor,
                        Name = "sbConnectionSettingsList"
                    };

                myFontAndColorHandler.SetListConnectionStyle(myConnectionListScrollbar);

                myConnectionListScrollbar.Left = lstConnections.Right - myConnectionListScrollbar.Width;
                // Scrolling changes which window of rows is shown; the names are recomputed
                // because they encode visibility.
                myConnectionListScrollbar.ValueChanged += delegate(Object sender, EventArgs ev)
                {
                    MarkAllVisibleItemsAsVisible();
                    RefreshItemNames();
                };
                // SetupScrollbar can reset Value to 0, so it has to run before visibility is
                // computed from Value.
                SetupScrollbar();
                MarkAllVisibleItemsAsVisible();
                pnlContent.Controls.Add(myConnectionListScrollbar);

                // Preselects the first real entry, which enables Connect and moves focus to it.
                if (mySettings.Count > 0)
                {
                    SelectItem(mySettings[0].Panel);
                }
            }
        }

        /// <summary>
        /// Real entries only, in display order. Index i here matches child i of lstConnections,
        /// which is what lets the move handlers use SetChildIndex with the same index.
        /// </summary>
        private List<ConnInfoView> mySettings = new List<ConnInfoView>();
        /// <summary>
        /// Renames every child in order, with separate counters for visible and hidden rows. For
        /// example, with scroll Value 2, 12 visible rows and 15 children, children 0 and 1 become
        /// InvisibleItem1 and InvisibleItem2, children 2 to 13 become Item1 to Item12, and child 14
        /// becomes InvisibleItem3.
        /// </summary>
        private void RefreshItemNames()
        {
            using (new RVTrace(myTraceDomain, "RefreshItemNames"))
            {
                int visibleItemCounter = 1;
                int invisibleItemCounter = 1;
                for (int i = 0; i < lstConnections.Controls.Count; i++)
                {
                    lstConnections.Controls[i].Name =
                      lstConnections.Controls[i].Visible ?
                          "Item" + (visibleItemCounter++) :
                          "InvisibleItem" + (invisibleItemCounter++);
                }
            }
        }

        #region UI Event Handling

        /// <summary>
        /// Builds a row from a panel and two labels, and adds it to lstConnections. The panel's Tag
        /// points back to the view, so click handlers can recover it. A null setting makes a
        /// placeholder row; the caller decides whether the returned view goes into mySettings.
        /// </summary>
        private ConnInfoView AddConnectionItem(ConnectionSetting setting, int indexInList)
        {
            using (new RVTrace(myTraceDomain, "AddConnectionItem"))
            {

                ConnInfoView result = new ConnInfoView(setting, myFontAndColorHandler);

                // create the tile
                result.Panel = new Panel
                {
                    Width = lstConnections.Width,
                    Height = CONNECTION_SETTING_HEIGHT,
                    Margin = new Padding(0, 1, 0, 0),

                    Tag = result
                };

                myFontAndColorHandler.SetConnectionItemStyle(result.Panel, false);

                // The name label starts 10 pixels in and is 10 pixels narrower than the Connection
                // header, so the text lines up under that column.
                result.Panel.Controls.Add(
                    result.NameLabel = new Label
                    {
                        Name = "Name",
                        Left = 10,
                        Height = CONNECTION_SETTING_HEIGHT,
                        Width = lblColTitleConnection.Width - 10,
                        TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                        AutoSize = false,
                        UseMnemonic = false
                    });

                // Positioned relative to the Connection header. With the designer positions, 364 -
                // 27 + 10 = 347 pixels from the row's left edge, under the Quality header.
                result.Panel.Controls.Add(
                    result.QualityLabel = new Label
                    {
                        Name = "Quality",
                        Left = lblColTitleQuality.Left - lblColTitleConnection.Left + 10,
                        Height = CONNECTION_SETTING_HEIGHT,
                        Width = lblColTitleQuality.Width - 10,
                        TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                        AutoSize = false
                    });

                // Fills the label texts and style; placeholders get empty texts.
                result.Redraw();

                lstConnections.Controls.Add(result.Panel);
                // Only real rows are moved to indexInList. Placeholders stay where Add put them,
                // at the end, so real rows stay ahead of them.
                if (result.Setting != null)
                {
                    lstConnections.Controls.SetChildIndex(result.Panel, indexInList);
                }

                // Clicks on the labels are handled too; SelectItem maps a label to its parent
                // panel.
                result.Panel.Click += OnConnectionSettingItemClick;
                result.NameLabel.Click += OnConnectionSettingItemClick;
                result.QualityLabel.Click += OnConnectionSettingItemClick;


                result.Panel.DoubleClick += OnConnectionSettingItemDoubleClick;
                result.NameLabel.DoubleClick += OnConnectionSettingItemDoubleClick;
                result.QualityLabel.DoubleClick += OnConnectionSettingItemDoubleClick;

                return result;
            }
        }

        private void OnConnectionSettingItemClick(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnConnectionSettingItemClick"))
            {
                SelectItem(sender);
            }
        }

        /// <summary>
        /// Returns false for placeholder rows and leaves the current selection unchanged. Otherwise
        /// it clears every selection, selects this row, and recomputes the button states from its
        /// index. The sender must be a row panel or one of its labels.
        /// </summary>
        private bool SelectItem(object sender)
        {
            using (new RVTrace(myTraceDomain, "SelectItem"))
            {
                if (sender is Label)
                {
                    return SelectItem(((Label)sender).Parent);
                }

                ConnInfoView item = (ConnInfoView)((Panel)sender).Tag;
                if (item.Setting == null)
                {
                    return false;
                }

                foreach (ConnInfoView i in mySettings)
                {
                    i.IsSelected = false;
                }

                item.IsSelected = true;

                // The index is -1 only when the row is not in mySettings. For example, with 5
                // entries and index 4, move up is enabled and move down is disabled.
                int index = mySettings.FindIndex(s => s.IsSelected);
                btnRemove.Enabled = btnEdit.Enabled = btnConnect.Enabled = (index >= 0);
                btnMoveUp.Enabled = (index > 0);
                btnMoveDown.Enabled = (index >= 0 && index < mySettings.Count - 1);
                // Focus on Connect lets Enter connect directly after a selection.
                if (btnConnect.Enabled)
                    btnConnect.Focus ();
                return true;
            }
        }

        /// <summary>
        /// Only a double-click on a real row goes on to request authentication.
        /// </summary>
        private void OnConnectionSettingItemDoubleClick(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnConnectionSettingItemDoubleClick"))
            {
                if (SelectItem(sender))
                {
                    AskForPassword();
                }
            }
        }

        /// <summary>
        /// Writes the real entries in their current display order; placeholders are never in
        /// mySettings.
        /// </summary>
        private void SaveState()
        {
            using (new RVTrace(myTraceDomain, "SaveState"))
            {
                ConnectionSetting.SaveConnectionSettings(mySettings.Select(item => item.Setting));
            }
        }

        /// <summary>
        /// Connect is only enabled while a real row is selected, which AskForPassword relies on.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnConnect_Click"))
            {
                AskForPassword();
            }
        }

        /// <summary>
        /// Reached only after a successful selection, because First throws
        /// InvalidOperationException when nothing is selected.
        /// </summary>
        private void AskForPassword()
        {
            using (new RVTrace(myTraceDomain, "AskForPassword"))
            {
                // get selected setting
                ConnectionSetting selectedSetting = mySettings.First(s => s.IsSelected).Setting;
                myConnInfo.Server = selectedSetting.Server;
                myConnInfo.VncQuality = selectedSetting.GetVncQuality();
                myConnInfo.Name = selectedSetting.Name;
                // A blank default account leaves whatever user name myConnInfo already holds.
                if (!string.IsNullOrWhiteSpace(selectedSetting.DefaultAccountName))
                {
                    myConnInfo.User = selectedSetting.DefaultAccountName;
                }

                // The subscriber receives the shared myConnInfo instance, not a copy.
                if (AuthenticationRequired != null)
                {
                    AuthenticationRequired(this, myConnInfo);
                }
            }

        }

        /// <summary>
        /// Forwards help requests from the details dialogs, keeping the dialog as sender.
        /// </summary>
        private void OnHelpRequested(object sender, RemoteAccessDialogHelpEventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "OnHelpRequested"))
            {
                if (RemoteAccessHelpRequested != null)
                {
                    RemoteAccessHelpRequested(sender, ev);
                }
            }

        }

        /// <summary>
        /// Shared by the Close button and the Escape key.
        /// </summary>
        private void RaiseCancelEvent()
        {
            using (new RVTrace(myTraceDomain, "RaiseCancelEvent"))
            {
                if (Cancel != null)
                {
                    Cancel(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Moves the selected entry one slot up in mySettings and mirrors the move in the child
        /// order. For example, index 3 becomes 2 and the panel goes to child position 2. The
        /// buttons are re-evaluated, the order is saved, and the names are refreshed.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnMoveUp_Click"))
            {
                if (btnMoveUp.Enabled)
                {
                    int index = mySettings.FindIndex(s => s.IsSelected);
                    if (index > 0)
                    {
                        ConnInfoView item = mySettings[index];
                        mySettings.Remove(item);
                        index--;
                        mySettings.Insert(index, item);
                        lstConnections.Controls.SetChildIndex(item.Panel, index);
                        btnMoveUp.Enabled = (index > 0);
                        btnMoveDown.Enabled = (index < mySettings.Count - 1);
                        SaveState();
                        RefreshItemNames();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of btnMoveUp_Click. The bound check keeps the last entry from moving past the end
        /// of mySettings and in among the placeholders.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnMoveDown_Click"))
            {
                if (btnMoveDown.Enabled)
                {
                    int index = mySettings.FindIndex(s => s.IsSelected);
                    if (index < mySettings.Count - 1)
                    {
                        ConnInfoView item = mySettings[index];

                        mySettings.Remove(item);
                        index++;
                        mySettings.Insert(index, item);
                        lstConnections.Controls.SetChildIndex(item.Panel, index);
                        btnMoveUp.Enabled = (index > 0);
                        btnMoveDown.Enabled = (index < mySettings.Count - 1);
                        SaveState();
                        RefreshItemNames();
                    }
                }
            }
        }

        /// <summary>
        /// After the user confirms, removes the selected entry from both mySettings and the row
        /// list. It then tops the list up with a placeholder, updates the scrollbar and visibility,
        /// and saves.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnRemove_Click"))
            {
                if (btnRemove.Enabled)
                {
                    int index = mySettings.FindIndex(s => s.IsSelected);
                    if (index >= 0)
                    {
                        ConnInfoView item = mySettings[index];
                        using (MessageDialog dlg = new MessageDialog(myFontAndColorHandler, Resources.Confirmation, false, "CONNSETTING_REMOVESETTING_WARNINGMSG", new object[] { item.Setting.Name }, null, item.Setting.Name))
                        {

                            dlg.StartPosition = FormStartPosition.CenterParent;

                            if (dlg.ShowDialog(this) == DialogResult.OK)
                            {
                                mySettings.Remove(item);
                                lstConnections.Controls.Remove(item.Panel);
                                // Keeps the list filled to the visible row count after a row is
                                // removed.
                                if (lstConnections.Controls.Count < myNumOfVisibleItems)
                                {
                                    lstConnections.Controls.Add(AddConnectionItem(null, -1).Panel);
                                }

                                // After removal nothing is selected, so every selection-dependent
                                // button is turned off.
                                btnConnect.Enabled = btnRemove.Enabled = btnEdit.Enabled = btnMoveUp.Enabled = btnMoveDown.Enabled = false;
                                SetupScrollbar();
                                MarkAllVisibleItemsAsVisible();
                                SaveState();
                                RefreshItemNames();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the details dialog on the selected setting. On OK, the row is redrawn from
        /// item.Setting, saved, and re-selected so the buttons and focus are refreshed.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnEdit_Click"))
            {
                if (btnEdit.Enabled)
                {
                    int index = mySettings.FindIndex(s => s.IsSelected);
                    if (index >= 0)
                    {
                        ConnInfoView item = mySettings[index];

                        using (ConnectionSettingsDetailsDialog dlg = new ConnectionSettingsDetailsDialog(item.Setting, myConnInfo.Context, myFontAndColorHandler))
                        {
                            dlg.WindowHost = this.WindowHost;
                            dlg.RemoteAccessHelpRequested += OnHelpRequested;
                            dlg.StartPosition = FormStartPosition.CenterParent;

                            if (dlg.ShowDialog(this) == DialogResult.OK)
                            {
                                item.Redraw();
                                SaveState();
                                OnConnectionSettingItemClick(item.Panel, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the details dialog with no setting. On OK, the new entry from dlg.Settings is
        /// placed at child index mySettings.Count, ahead of the placeholders, and then selected and
        /// saved.
        /// </summary>
        private void btnAddItem_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnAddItem_Click"))
            {
                if (btnAddItem.Enabled)
                {
                    using (ConnectionSettingsDetailsDialog dlg = new ConnectionSettingsDetailsDialog(null, myConnInfo.Context, myFontAndColorHandler))
                    {
                        dlg.WindowHost = this.WindowHost;
                        dlg.RemoteAccessHelpRequested += OnHelpRequested;

                        dlg.StartPosition = FormStartPosition.CenterParent;
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            ConnInfoView item = AddConnectionItem(dlg.Settings, mySettings.Count);
                            mySettings.Add(item);
                            OnConnectionSettingItemClick(item.Panel, EventArgs.Empty);
                            SetupScrollbar();
                            SaveState ();
                            RefreshItemNames();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the scrollbar only when there are more entries than rows. With 15 entries and 12
        /// rows it appears, and the list is narrowed to end at the scrollbar's left edge. Otherwise
        /// the list is widened to the scrollbar's right edge.
        /// </summary>
        private void SetupScrollbar()
        {
            using (new RVTrace(myTraceDomain, "SetupScrollbar"))
            {
                myConnectionListScrollbar.Visible = (mySettings.Count > myNumOfVisibleItems);

                lstConnections.Width = myConnectionListScrollbar.Visible ? myConnectionListScrollbar.Left - lstConnections.Left : myConnectionListScrollbar.Right - lstConnections.Left;
                myConnectionListScrollbar.SetValues(mySettings.Count, myNumOfVisibleItems);
                if (!myConnectionListScrollbar.Visible)
                {
                    // A hidden scrollbar is reset to 0, so rows are shown from the top.
                    myConnectionListScrollbar.Value = 0;
                }
            }
        }

        /// <summary>
        /// Make visible all items in a range based on the top item index
        /// Make the rest of the items invisible
        /// Item names are used for identifying which items are visibles so the names might be outdated
        /// call RefreshItemNames() if the current names are needed
        /// </summary>
        private void MarkAllVisibleItemsAsVisible()
        {
            using (new RVTrace(myTraceDomain, "MarkAllVisibleItemsAsVisible"))
            {
                // A child is shown when its index lies in [Value, Value + rows). For example,
                // Value 3 with 12 rows shows children 3 to 14.
                for (int i = 0; i < lstConnections.Controls.Count; i++)
                {
                    lstConnections.Controls[i].Visible = (i >= myConnectionListScrollbar.Value && i < myConnectionListScrollbar.Value + myNumOfVisibleItems);
                }
            }
        }
        #endregion

        #region Keyboard support
        /// <summary>
        /// Key handling is deferred with BeginInvoke, so it runs after the current message. The
        /// base result is still returned, so normal key processing continues.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                this.BeginInvoke(new EventHandler((sender, ev) =>
                    {
                        HandleCmdKey(keyData);
                    }));
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region for test purpose
        /// <summary>
        /// Handles keys for list navigation and closing; kept internal so it can be called
        /// directly.
        /// </summary>
        internal void HandleCmdKey(Keys keyData)
        {
            switch (keyData)
            {
                // when the user presses a key which is not handled here in the control
                // we don't get any further event, that's why we need to "intercept" it
                case Keys.Down:
                    {
                        // With a selection, Down moves to the next entry; with none, it selects
                        // the first one.
                        int itemIndex = mySettings.FindIndex(s => s.IsSelected);
                        if (itemIndex >= 0) 
                        {
                            if (itemIndex < mySettings.Count - 1)
                            {
                                OnConnectionSettingItemClick(mySettings[itemIndex + 1].Panel, EventArgs.Empty);

                                // Selection does not change visibility, so a hidden next row is
                                // just below the window, and scrolling by one brings it in.
                                if (!mySettings[itemIndex + 1].Panel.Visible)
                                {
                                    myConnectionListScrollbar.Value++;
                                }
                            }
                        }
                        else
                        {
                            if (mySettings.Count > 0)
                            {
                                OnConnectionSettingItemClick(mySettings[0].Panel, EventArgs.Empty);
                            }
                        }
                        break;
                    }
                case Keys.Up:
                    {
                        // With a selection, Up moves to the previous entry; with none, it selects
                        // the last one.
                        int itemIndex = mySettings.FindIndex(s => s.IsSelected);
                        if (itemIndex >= 0)
                        {
                            if (itemIndex > 0)
                            {
                                OnConnectionSettingItemClick(mySettings[itemIndex - 1].Panel, EventArgs.Empty);

                                if (!mySettings[itemIndex - 1].Panel.Visible)
                                {
                                    myConnectionListScrollbar.Value--;
                                }
                            }
                        }
                        else
                        {
                            if (mySettings.Count > 0)
                            {
                                OnConnectionSettingItemClick(mySettings[mySettings.Count - 1].Panel, EventArgs.Empty);
                            }
                        }
                        break;
                    }
                case Keys.End:
                case Keys.Next:
                    {
                        // End and Page Down jump to the last entry unless it is already selected.
                        if (mySettings.Count > 0 && mySettings.FindIndex(s => s.IsSelected) != mySettings.Count - 1)
                        {
                            OnConnectionSettingItemClick(mySettings[mySettings.Count - 1].Panel, EventArgs.Empty);

                            if (!mySettings[mySettings.Count - 1].Panel.Visible)
                            {
                                myConnectionListScrollbar.Value = mySettings.Count - 1;
                            }
                        }
                        break;
                    }
                case Keys.Home:
                case Keys.Prior:
                {
                    // Home and Page Up jump to the first entry unless it is already selected.
                    if (mySettings.Count > 0 && mySettings.FindIndex(s => s.IsSelected) != 0)
                    {
                        OnConnectionSettingItemClick(mySettings[0].Panel, EventArgs.Empty);

                        if (!mySettings[0].Panel.Visible)
                        {
                            myConnectionListScrollbar.Value = 0;
                        }
                    }
                    break;
                }
                // Escape closes the control the same way as the Close button.
                case Keys.Escape:
                    {
                        RaiseCancelEvent();
                        break;
                    }
                // Left and Right are deliberately ignored.
                case Keys.Left:
                case Keys.Right:
                    {
                        break;
                    }
                default:
                 {
                     break;
                 }
            }
        }
        #endregion

        #region Controls
        /// <summary>
        /// The footer background is drawn by the shared style helper on every paint.
        /// </summary>
        private void pnlFooter_Paint(object sender, PaintEventArgs e)
        {
            FontAndColorHandler.DrawDialogFooterBackground(pnlFooter, e.Graphics);
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the layout. The tool buttons are plain panels with Click handlers, and only
        /// btnAddItem starts enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.pnlContent = new Panel();
            this.lstConnections = new FlowLayoutPanel();
            this.lblColTitleQuality = new Label();
            this.lblColTitleConnection = new Label();
            this.btnEdit = new Panel();
            this.btnRemove = new Panel();
            this.btnAddItem = new Panel();
            this.btnMoveDown = new Panel();
            this.btnMoveUp = new Panel();
            this.btnConnect = new SHUI.SHUIButton();
            this.btnCancel = new SHUI.SHUIButton();
            this.pnlFooter = new Panel();
            this.toolTip1 = new ToolTip(this.components);
            this.pnlContent.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlContent.BackColor = SystemColors.AppWorkspace;
            this.pnlContent.BackgroundImageLayout = ImageLayout.Center;
            this.pnlContent.Controls.Add(this.lstConnections);
            this.pnlContent.Controls.Add(this.lblColTitleQuality);
            this.pnlContent.Controls.Add(this.lblColTitleConnection);
            this.pnlContent.Controls.Add(this.btnEdit);
            this.pnlContent.Controls.Add(this.btnRemove);
            this.pnlContent.Controls.Add(this.btnAddItem);
            this.pnlContent.Controls.Add(this.btnMoveDown);
            this.pnlContent.Controls.Add(this.btnMoveUp);
            this.pnlContent.Location = new Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(572, 347);
            this.pnlContent.TabIndex = 9;
            // 
            // lstConnections
            // 
            this.lstConnections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstConnections.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lstConnections.FlowDirection = FlowDirection.TopDown;
            this.lstConnections.ForeColor = Color.White;
            this.lstConnections.Location = new Point(27, 58);
            this.lstConnections.Margin = new Padding(0);
            this.lstConnections.Name = "lstConnections";
            this.lstConnections.Size = new Size(461, 252);
            this.lstConnections.TabIndex = 23;
            this.lstConnections.WrapContents = false;
            // 
            // lblColTitleQuality
            // 
            this.lblColTitleQuality.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblColTitleQuality.BackColor = SystemColors.Control;
            this.lblColTitleQuality.ForeColor = Color.White;
            this.lblColTitleQuality.Location = new Point(364, 28);
            this.lblColTitleQuality.Name = "lblColTitleQuality";
            this.lblColTitleQuality.Size = new Size(124, 29);
            this.lblColTitleQuality.TabIndex = 22;
            this.lblColTitleQuality.Text = "label2";
            this.lblColTitleQuality.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColTitleConnection
            // 
            this.lblColTitleConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblColTitleConnection.BackColor = SystemColors.Control;
            this.lblColTitleConnection.ForeColor = Color.White;
            this.lblColTitleConnection.Location = new Point(27, 28);
            this.lblColTitleConnection.Name = "lblColTitleConnection";
            this.lblColTitleConnection.Size = new Size(335, 29);
            this.lblColTitleConnection.TabIndex = 21;
            this.lblColTitleConnection.Text = "label1";
            this.lblColTitleConnection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnEdit.BackColor = Color.FromArgb(57, 57, 92);
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new Point(517, 247);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(32, 32);
            this.btnEdit.TabIndex = 20;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnRemove.BackColor = Color.FromArgb(57, 57, 92);
            this.btnRemove.Enabled = false;
            this.btnRemove.Location = new Point(517, 191);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(32, 32);
            this.btnRemove.TabIndex = 19;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnAddItem
            // 
            this.btnAddItem.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddItem.BackColor = Color.FromArgb(57, 57, 92);
            this.btnAddItem.Location = new Point(517, 137);
            this.btnAddItem.Name = "btnAddItem";
            this.btnAddItem.Size = new Size(32, 32);
            this.btnAddItem.TabIndex = 18;
            this.btnAddItem.Click += new EventHandler(this.btnAddItem_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMoveDown.BackColor = Color.FromArgb(57, 57, 92);
            this.btnMoveDown.Enabled = false;
            this.btnMoveDown.Location = new Point(517, 82);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new Size(32, 32);
            this.btnMoveDown.TabIndex = 17;
            this.btnMoveDown.Click += new EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMoveUp.BackColor = Color.FromArgb(57, 57, 92);
            this.btnMoveUp.Enabled = false;
            this.btnMoveUp.Location = new Point(517, 28);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new Size(32, 32);
            this.btnMoveUp.TabIndex = 16;
            this.btnMoveUp.Click += new EventHandler(this.btnMoveUp_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnConnect.BackColor = SystemColors.ButtonFace;
            this.btnConnect.Enabled = false;
            this.btnConnect.FlatAppearance.BorderColor = Color.FromArgb(110, 123, 159);
            this.btnConnect.FlatAppearance.BorderSize = 0;
            this.btnConnect.FlatStyle = FlatStyle.Flat;
            this.btnConnect.ForeColor = Color.White;
            this.btnConnect.Location = new Point(120, 20);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new Size(160, 36);
            this.btnConnect.TabIndex = 1;
            this.btnConnect.Text = "connect";
            this.btnConnect.UseVisualStyleBackColor = false;
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.BackColor = SystemColors.ButtonFace;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.FromArgb(110, 123, 159);
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(295, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(160, 36);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // pnlFooter
            // 
            this.pnlFooter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlFooter.BackColor = SystemColors.AppWorkspace;
            this.pnlFooter.Controls.Add(this.btnConnect);
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Location = new Point(0, 347);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new Size(572, 75);
            this.pnlFooter.TabIndex = 11;
            this.pnlFooter.Paint += new PaintEventHandler(this.pnlFooter_Paint);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 1000;
            // 
            // ConnectControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(110, 123, 159);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlFooter);
            this.Name = "ConnectControl";
            this.Size = new Size(572, 420);
            this.pnlContent.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Inner helper class that wrapps an connection setting 
        /// and caches the corresponding control
        /// </summary>
        internal class ConnInfoView
        {
            /// <summary>
            /// Changed only through IsSelected, so every change triggers a redraw.
            /// </summary>
            private bool myIsSelected = false;
            private FontAndColorHandler myFontAndColorHandler;

            /// <summary>
            /// The labels and panel are assigned afterwards by AddConnectionItem.
            /// </summary>
            internal ConnInfoView(ConnectionSetting connSetting, FontAndColorHandler fontAndColorHandler)
            {
                Setting = connSetting;
                myFontAndColorHandler = fontAndColorHandler;
            }

            /// <summary>
            /// Null for placeholder rows.
            /// </summary>
            internal ConnectionSetting Setting { get; set; }
            internal Panel Panel { get; set; }
            internal Label NameLabel { get; set; }
            internal Label QualityLabel { get; set; }
            /// <summary>
            /// Redraws only when the value actually changes, so clearing every row in SelectItem
            /// redraws just the previously selected one.
            /// </summary>
            internal bool IsSelected
            {
                get
                {
                    return this.myIsSelected;
                }
                set
                {
                    if (value != myIsSelected)
                    {
                        this.myIsSelected = value;
                        Redraw();
                    }
                }
            }

            /// <summary>
            /// Does nothing until the labels exist, so AddConnectionItem calls it again once they
            /// are created. A row is highlighted only when it is both selected and a real entry.
            /// </summary>
            internal void Redraw()
            {
                if (NameLabel != null)
                {
                    NameLabel.Text = Setting != null ? Setting.Name : "";
                    QualityLabel.Text = Setting != null ? ConnectionSetting.ConvertQualityToString(Setting) : "";
                    myFontAndColorHandler.SetConnectionItemStyle (Panel, (IsSelected && Setting != null));
                }
            }
        }
        #endregion
    }
}
