/*
 * Turns configuration strings into the viewer's colors and fonts, then applies them to WinForms
 * controls on request. LoadFontsAndColors must run first: it reads every key through the supplied
 * delegate, parses colors into static fields and fonts into instance fields, and keeps one shared
 * list of created fonts. The Set* methods and the two Get* methods only copy those stored values
 * onto controls or hand them back through out parameters. The static DrawDialogHeaderBackground
 * and DrawDialogFooterBackground paint with the static colors, so they need a loaded instance to
 * have run beforehand. Dispose frees every cached font in one pass.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    // -------------------------------------------------------------------------
    // Implementation

    internal sealed class FontAndColorHandler : IDisposable
    {
        // ---------------------------------------------------------------------
        // Implementation (Instance part - LoadFontsAndColors)

        internal void LoadFontsAndColors(Func<string, string> funcGetConfigurationValue)
        {
            // Applies the whole configuration in one pass, so the order of keys does not matter to
            // the result. A parse failure (bad hex, bad number, unknown font style or mode) throws
            // out of this method, and every field after the failing key keeps its earlier value.
            using (new RVTrace(myTraceDomain))
            {
                // The delegate is stored before any parsing because every ParseFont and
                // ParsePropertyColor call below reads through GetConfigValue. A null delegate
                // makes every lookup return null, so all colors become Lime and all fonts null.
                myFuncGetConfigurationValue = funcGetConfigurationValue;

                // colors
                myStandardFontColor = ParsePropertyColor("StandardFontColor");
                // Colors land in static fields, so loading a second instance overwrites the colors
                // seen by every instance and by the static draw methods.
                myMenuFontColor = ParsePropertyColor("MenuFontColor");
                myConnectionItemFontColor = ParsePropertyColor("ConnectionItemFontColor");
                myConnectionItemSelectedFontColor = ParsePropertyColor("ConnectionItemSelectedFontColor");
                myWorkAreaColor = ParsePropertyColor("WorkAreaColor");
                myButtonColor = ParsePropertyColor("ButtonColor");
                myButtonMouseDownColor = ParsePropertyColor("ButtonMouseDownColor");
                myButtonMouseOverColor = ParsePropertyColor("ButtonMouseOverColor");
                myButtonSelectedFrameColor = ParsePropertyColor("ButtonSelectedFrameColor");
                mySeparatorLineColor = ParsePropertyColor("SeparatorLineColor");

                // fonts
                myCaptionFont = ParseFont("CaptionFont");
                // Fonts with an identical name, size and style come back as the same cached Font
                // object, so several of these fields may reference one instance.
                myButtonFont = ParseFont("ButtonFont");
                myStandardTextFont = ParseFont("StandardTextFont");
                mySmallTextFont = ParseFont("SmallTextFont");
                myConnectionListFont = ParseFont("ConnectionListFont");
                myMenuItemFont = ParseFont("MenuItemFont");
                myTextBoxFont = ParseFont("TextBoxFont");
                // Colors and fonts are interleaved from here on; each assignment is independent,
                // and only a throwing parse stops the sequence.
                myHeaderTopColor = ParsePropertyColor("HeaderTopColor");
                myHeaderBottomColor = ParsePropertyColor("HeaderBottomColor");
                myFooterTopColor = ParsePropertyColor("FooterTopColor");
                myFooterBottomColor = ParsePropertyColor("FooterBottomColor");
                myConnectionSettingsColumnTitleColor = ParsePropertyColor("ConnectionSettingsColumnTitleColor");
                myConnectionItemColor = ParsePropertyColor("ConnectionItemColor");
                myConnectionItemSelectedColor = ParsePropertyColor("ConnectionItemSelectedColor");
                myDialogBorderColor = ParsePropertyColor("DialogBorderColor");
                myEditBoxColor = ParsePropertyColor("EditBoxColor");
                myProgressBarBackColor = ParsePropertyColor("ProgressBarBackgroundColor");
                myProgressBarForeColor = ParsePropertyColor("ProgressBarForegroundColor");
                myConnectionSettingsScrollbarDefaultColor = ParsePropertyColor("ConnectionSettingsScrollbarDefaultColor");
                myConnectionSettingsScrollbarMouseOverColor = ParsePropertyColor("ConnectionSettingsScrollbarMouseOverColor");
                myConnectionSettingsScrollbarMouseClickColor = ParsePropertyColor("ConnectionSettingsScrollbarMouseClickColor");
                myClientMenuItemBackgroundColor = ParsePropertyColor("ClientMenuItemBackgroundColor");
                myClientMenuSeparatorColor = ParsePropertyColor("ClientMenuSeparatorColor");
                myClientMenuIconColor = ParsePropertyColor("ClientMenuIconColor");
                myClientMenuItemMouseOverBackgroundColor = ParsePropertyColor("ClientMenuItemMouseOverBackgroundColor");
                myToolsButtonTooltipBackgroundColor = ParsePropertyColor("ToolsButtonTooltipBackgroundColor");
                myToolsButtonTooltipFontColor = ParsePropertyColor("ToolsButtonTooltipFontColor");
                myToolsButtonTooltipFont = ParseFont("ToolsButtonTooltipFont");
                myUACCoverPanelBackgroundColor = ParsePropertyColor("UACCoverPanelBackgroundColor");
                myUACCoverPanelFontColor = ParsePropertyColor("UACCoverPanelFontColor");
                myUACCoverPanelFont = ParseFont("UACCoverPanelFont");
                myDisclaimerPanelBackgroundColor = ParsePropertyColor("DisclaimerPanelBackgroundColor");
                myDisclaimerPanelFontColor = ParsePropertyColor("DisclaimerPanelFontColor");
                myDisclaimerPanelFont = ParseFont("DisclaimerPanelFont");
                myMonitorSelectionBackgroundColor = ParsePropertyColor("MonitorSelectionBackgroundColor");
                myMonitorSelectionMouseOverColor = ParsePropertyColor("MonitorSelectionMouseOverColor");
                myMessageBoxBackgroundColor = ParsePropertyColor("MessageBoxBackgroundColor");
                myMessageBoxBorderColor = ParsePropertyColor("MessageBoxBorderColor");
                myMessageBoxHeaderFontColor = ParsePropertyColor("MessageBoxHeaderFontColor");
                myMessageBoxMsgFontColor = ParsePropertyColor("MessageBoxMsgFontColor");

                // height of tooltipPopup is an empiric value
                string strToolsButtonTooltipHeight = GetConfigValue("ToolsButtonTooltipHeight");
                // A missing or blank value keeps the field default of 27.
                if (!string.IsNullOrWhiteSpace(strToolsButtonTooltipHeight))
                {
                    // NumberStyles.None accepts digits only, so signs, spaces or separators fail
                    // the parse. On failure TryParse still writes its out value, which is 0, into
                    // the height field. For example, "30" gives 30, while " 30" gives 0.
                    Int32.TryParse(strToolsButtonTooltipHeight, NumberStyles.None, CultureInfo.InvariantCulture, out myToolsButtonTooltipHeight);
                }

                string strSHUIMode = GetConfigValue("SHUIMode");
                // No SHUIMode key leaves the mode untouched.
                if (!string.IsNullOrWhiteSpace(strSHUIMode))
                {
                    // Parsing ignores case, so "dark" and "Dark" map to the same member. A name
                    // that matches no SHUIModes member throws ArgumentException.
                    SHUI.SetMode((SHUI.SHUIModes)Enum.Parse(typeof(SHUI.SHUIModes), strSHUIMode, true));
                }
            }
        }

        private Color ParsePropertyColor(string propertyName)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain))
            {
                // Reads the raw text for one key and passes it to ParseColor, which handles every
                // format and the empty case.
                string colorDescription = GetConfigValue(propertyName);
                trace.Info("parsing {0} description '{1}'", propertyName, RVTrace.SafeRef(colorDescription));
                return ParseColor(colorDescription);
            }
        }

        private Color ParseColor(string colorDescription)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain))
            {
                Color color;
                trace.Info("parsing color description '{0}'", RVTrace.SafeRef(colorDescription));
                // Null, empty and whitespace-only descriptions all take the Lime branch at the
                // end.
                if (!string.IsNullOrWhiteSpace(colorDescription))
                {
                    // Hex form: every leading '#' is stripped and the rest is read as a
                    // hexadecimal integer. For example, "#336699" gives rgb 0x336699, then R =
                    // 0x33 = 51, G = 0x66 = 102 and B = 0x99 = 153.
                    if (colorDescription.StartsWith("#", StringComparison.OrdinalIgnoreCase))
                    {
                        int rgb = Int32.Parse(colorDescription.TrimStart('#'), NumberStyles.HexNumber);
                        // Only the low 24 bits are used and alpha is always 255, so an eight-digit
                        // value such as "#80336699" still yields opaque 51,102,153. Non-hex
                        // characters throw FormatException.
                        color = Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                    }
                    else
                    {
                        // Decimal form needs exactly three comma-separated parts. Any other count,
                        // including a plain name with no comma, falls through to Color.FromName.
                        string[] elements = colorDescription.Split(',');
                        if (elements.Length == 3)
                        {
                            // Each part is trimmed and read with the invariant culture, so "51,
                            // 102, 153" works. A value outside 0–255 makes Color.FromArgb throw
                            // ArgumentException.
                            color = Color.FromArgb(
                                Int32.Parse(elements[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture),
                                Int32.Parse(elements[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture),
                                Int32.Parse(elements[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // Handles named colors such as "White"; names are resolved by
                            // Color.FromName rather than rejected here.
                            color = Color.FromName(colorDescription);
                        }
                    }
                }
                else
                {
                    // Lime is the fallback for an unset key, so unconfigured elements appear in
                    // that color instead of failing.
                    color = Color.Lime;
                }
                return color;
            }
        }

        private Font ParseFont(string propertyName)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain))
            {
                // A blank value returns null instead of throwing, so the callers that receive this
                // field assign a null Font to their controls.
                string fontDescription = GetConfigValue(propertyName);
                trace.Info("parsing {0} description '{1}'", propertyName, RVTrace.SafeRef(fontDescription));
                if (string.IsNullOrWhiteSpace(fontDescription))
                {
                    return null;
                }

                // font specified as Name:SizeInPoint or Name:SizeInPoints:Style (Bold, Italic, Regular, Strikeout, Underline)
                string[] elements = fontDescription.Trim().Split(':');
                string name = elements[0];
                // Size is in points and parsed with the invariant culture, so "9.5" is read
                // correctly on any locale and "9,5" is not.
                float height = float.Parse(elements[1], CultureInfo.InvariantCulture);
                // The style name is case-sensitive here. Because FontStyle is a flags enum, "Bold,
                // Italic" combines both styles. Without a third part the style is Regular.
                FontStyle style = (elements.Length > 2) ? (FontStyle)Enum.Parse(typeof(FontStyle), elements[2].Trim()) : FontStyle.Regular;

                // check if this font is already in the font list
                Font font = myFonts.FirstOrDefault((f) => (f.Name == name && f.SizeInPoints == height && f.Style == style));
                if (font == null)
                {
                    // if not create a new font and add it to the font list
                    font = new Font(name, height, style, GraphicsUnit.Point, 0x00);
                    // Every font the handler creates is added here; the list owns them and Dispose
                    // releases them.
                    myFonts.Add(font);
                    trace.Info("font '{0}' with height {1} added", name, height);
                }
                return font;
            }
        }

        /// <summary>
        /// Owns every Font created by ParseFont. Entries are never removed except by Dispose, so
        /// repeated loads only ever add new combinations.
        /// </summary>
        private List<Font> myFonts = new List<Font>();

        private string GetConfigValue(string keyName)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain))
            {
                trace.Info("reading configuration value for {0}", RVTrace.SafeRef(keyName));
                // With no delegate yet (before LoadFontsAndColors or after Dispose), every key
                // reads as null.
                return myFuncGetConfigurationValue != null ? myFuncGetConfigurationValue(keyName) : null;
            }
        }

        // ---------------------------------------------------------------------
        // Implementation (Instance part - SetStyle)

        internal void SetCaptionStyle(Control control)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Uses the caption font with the standard text color, so the caption shares its
                // color with ordinary text.
                control.Font = myCaptionFont;
                control.ForeColor = myStandardFontColor;
            }
        }

        internal void SetButtonStyle(params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The params array lets one call style several buttons. An empty call does
                // nothing.
                foreach (Control control in controls)
                {
                    control.Font = myButtonFont;
                    control.ForeColor = myStandardFontColor;
                    control.BackColor = myButtonColor;
                    // Plain controls only get font, text color and back color. SHUIButton
                    // instances also get the three interaction colors.
                    SHUI.SHUIButton button = control as SHUI.SHUIButton;
                    if (button != null)
                    {
                        button.MouseDownColor = myButtonMouseDownColor;
                        button.MouseOverColor = myButtonMouseOverColor;
                        button.SelectedFrameColor = myButtonSelectedFrameColor;
                        // Called only after all three colors are assigned, so the reset works from
                        // the new values.
                        button.ResetColorsAndPathes();
                    }
                }
            }
        }

        internal void SetWorkAreaStyle(params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                foreach (Control control in controls)
                {
                    // Only the background changes; font and text color stay as they are.
                    control.BackColor = myWorkAreaColor;
                }
            }
        }

        internal void SetStandardTextStyle(params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                foreach (Control control in controls)
                {
                    control.Font = myStandardTextFont;
                    control.ForeColor = myStandardFontColor;
                }
            }
        }

        internal void SetSmallTextStyle(params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                foreach (Control control in controls)
                {
                    control.Font = mySmallTextFont;
                    control.ForeColor = myStandardFontColor;
                    // A LinkLabel draws its link text with LinkColor rather than ForeColor, so
                    // that color is set as well to keep link text in the standard color.
                    LinkLabel linkControl = control as LinkLabel;
                    if (linkControl != null)
                    {
                        linkControl.LinkColor = myStandardFontColor;
                    }
                }
            }
        }

        internal void SetListConnectionStyle(Control listControl, Control nameColumnTitleControl, Control qualityColumnTitleControl)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Applies one font and text color to the list and both column titles, so all three
                // share the connection-list font.
                listControl.Font = myConnectionListFont;
                listControl.ForeColor = myStandardFontColor;
                nameColumnTitleControl.Font = myConnectionListFont;
                nameColumnTitleControl.ForeColor = myStandardFontColor;
                // The two title controls also get the column-title background; the list itself
                // keeps its own background.
                nameColumnTitleControl.BackColor = myConnectionSettingsColumnTitleColor;
                qualityColumnTitleControl.Font = myConnectionListFont;
                qualityColumnTitleControl.ForeColor = myStandardFontColor;
                qualityColumnTitleControl.BackColor = myConnectionSettingsColumnTitleColor;
            }
        }

        /// <summary>
        /// Overload for the scrollbar: sets only its three state colors, with no font or text
        /// color.
        /// </summary>
        internal void SetListConnectionStyle(Internal.Connect.VScrollBar scrollbarControl)
        {
            using (new RVTrace(myTraceDomain))
            {
                scrollbarControl.DefaultColor = myConnectionSettingsScrollbarDefaultColor;
                scrollbarControl.MouseOverColor = myConnectionSettingsScrollbarMouseOverColor;
                scrollbarControl.MouseClickColor = myConnectionSettingsScrollbarMouseClickColor;
            }
        }

        internal void SetConnectionItemStyle(Control itemControl, bool isSelected)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Picks both colors from the selection flag, so callers re-invoke it whenever
                // selection changes to swap between the normal and selected pair.
                itemControl.BackColor = isSelected ? myConnectionItemSelectedColor : myConnectionItemColor;
                itemControl.ForeColor = isSelected ? myConnectionItemSelectedFontColor : myConnectionItemFontColor;
            }
        }

        internal void SetMenuStyle(Control menuIcon, Control menuSeparator)
        {
            using (new RVTrace(myTraceDomain))
            {
                menuIcon.BackColor = myClientMenuIconColor;
                menuSeparator.BackColor = myClientMenuSeparatorColor;
            }
        }

        /// <summary>
        /// Hands the hover background back through the out parameter so the caller can apply it on
        /// mouse-over. The out value is set even when no controls are passed.
        /// </summary>
        internal void SetMenuItemStyle(out Color menuItemMouseOverColor, params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Assigned before the loop, since an out parameter must be set on every path out
                // of the method.
                menuItemMouseOverColor = myClientMenuItemMouseOverBackgroundColor;
                foreach (Control control in controls)
                {
                    control.Font = myMenuItemFont;
                    control.ForeColor = myMenuFontColor;
                    control.BackColor = myClientMenuItemBackgroundColor;
                }
            }
        }

        internal void SetTextBoxStyle(params Control[] controls)
        {
            using (new RVTrace(myTraceDomain))
            {
                foreach (Control control in controls)
                {
                    control.Font = myTextBoxFont;
                    control.ForeColor = myStandardFontColor;
                    // Text boxes take their background from the edit-box color, not the work-area
                    // color.
                    control.BackColor = myEditBoxColor;
                }
            }
        }

        internal void SetProgressBarStyle(Control control)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The progress control receives both ends of its color pair, background and bar,
                // in one call.
                control.BackColor = myProgressBarBackColor;
                control.ForeColor = myProgressBarForeColor;
            }
        }

        internal void SetDialogStyle(Form form)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The form's back color is taken from the dialog border color.
                form.BackColor = myDialogBorderColor;
            }
        }

        internal void SetMessageBoxStyle(Form form, Label title, Label message, PictureBox dlgCancel, params Panel[] panels)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The form's own background becomes the border color; the panels painted below
                // cover the interior with the message-box background.
                form.BackColor = myMessageBoxBorderColor;
                title.Font = myCaptionFont;
                title.ForeColor = myMessageBoxHeaderFontColor;
                message.Font = myStandardTextFont;
                message.ForeColor = myMessageBoxMsgFontColor;
                foreach (var panel in panels)
                {
                    panel.BackColor = myMessageBoxBackgroundColor;
                }
                // Uses the integer average of R, G and B as a brightness test. For example,
                // 240,240,240 gives 240, which is above 125, so the cancel image is inverted;
                // 30,30,30 gives 30 and the image is left as is.
                if ((myMessageBoxBackgroundColor.R + myMessageBoxBackgroundColor.G + myMessageBoxBackgroundColor.B) / 3 > 125)
                {
                    // Each call builds a new inverted copy from the current image. Calling this
                    // twice on the same PictureBox with a light background restores the original
                    // colors.
                    dlgCancel.Image = GetInvertedCancelImage(dlgCancel.Image);
                }
            }
        }

        internal void SetToolsButtonToolTipStyle(ToolTip tooltip)
        {
            using (new RVTrace(myTraceDomain))
            {
                tooltip.BackColor = myToolsButtonTooltipBackgroundColor;
                tooltip.ForeColor = myToolsButtonTooltipFontColor;
                // Owner drawing is required for the Draw handler below to be raised at all.
                tooltip.OwnerDraw = true;
                // Each call attaches a new Popup and Draw handler pair, so styling the same
                // ToolTip twice runs both pairs.
                tooltip.Popup += (sender, e) =>
                {
                    // Width follows the measured text in the tooltip font. Height is fixed to the
                    // configured value (27 by default), not to the text height.
                    e.ToolTipSize = new Size(TextRenderer.MeasureText(tooltip.GetToolTip(e.AssociatedControl), myToolsButtonTooltipFont).Width, myToolsButtonTooltipHeight);
                };
                tooltip.Draw += (sender, e) =>
                {
                    e.DrawBackground();
                    e.DrawBorder();
                    // The text is measured again here because the drawn size can differ from the
                    // popup's fixed height.
                    Size textSize = TextRenderer.MeasureText(tooltip.GetToolTip(e.AssociatedControl), myToolsButtonTooltipFont);
                    using (SolidBrush foregroundBrush = new SolidBrush(tooltip.ForeColor))
                    {
                        // print tooltip text vertically centered
                        e.Graphics.DrawString(e.ToolTipText, myToolsButtonTooltipFont, foregroundBrush, new PointF(2, (myToolsButtonTooltipHeight - textSize.Height) / 2));
                    }
                };
            }
        }

        internal void SetUACCoverPanelStyle(Label uacCoverPanel)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Centers the label text both horizontally and vertically before applying the
                // cover panel's colors and font.
                uacCoverPanel.TextAlign = ContentAlignment.MiddleCenter;
                uacCoverPanel.BackColor = myUACCoverPanelBackgroundColor;
                uacCoverPanel.Font = myUACCoverPanelFont;
                uacCoverPanel.ForeColor = myUACCoverPanelFontColor;
            }
        }

        internal void SetDisclaimerStyle(Control disclaimerForm, Label messageControl, PictureBox dlgCancel)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The whole disclaimer control gets the panel background; only the message label
                // gets the panel's font and text color.
                disclaimerForm.BackColor = myDisclaimerPanelBackgroundColor;
                messageControl.ForeColor = myDisclaimerPanelFontColor;
                messageControl.Font = myDisclaimerPanelFont;
                // Unlike the message box, the cancel image is inverted here unconditionally,
                // whatever the disclaimer background color is.
                dlgCancel.Image = GetInvertedCancelImage(dlgCancel.Image);
            }
        }

        // ---------------------------------------------------------------------
        // Implementation (Instance part - Common configuration)

        internal static void DrawDialogHeaderBackground(Control control, Graphics graphics)
        {
            // Static, so it reads the static header colors loaded by whichever instance ran
            // LoadFontsAndColors last. The 90-degree angle runs the gradient from the top color
            // down to the bottom color. A client area with zero width or height makes
            // LinearGradientBrush throw.
            using (LinearGradientBrush brush = new LinearGradientBrush(control.ClientRectangle, myHeaderTopColor, myHeaderBottomColor, 90))
            {
                graphics.FillRectangle(brush, control.ClientRectangle);
            }
            using (Pen pen = new Pen(mySeparatorLineColor))
            {
                // The separator goes on the last pixel row, Height - 1, so it stays inside the
                // control.
                graphics.DrawLine(pen, 0, control.Height - 1, control.Width, control.Height - 1);
            }
        }

        internal static void DrawDialogFooterBackground(Control control, Graphics graphics)
        {
            // Same vertical gradient as the header, using the footer's top and bottom colors.
            using (LinearGradientBrush brush = new LinearGradientBrush(control.ClientRectangle, myFooterTopColor, myFooterBottomColor, 90))
            {
                graphics.FillRectangle(brush, control.ClientRectangle);
            }
            using (Pen pen = new Pen(mySeparatorLineColor))
            {
                // For the footer the separator is on row 0, the edge that adjoins the content
                // above.
                graphics.DrawLine(pen, 0, 0, control.Width, 0);
            }
        }

        internal void SetMonitorSelectionStyle(Control monitorSelectionPanel, Control monitorDisplayPanel)
        {
            using (new RVTrace(myTraceDomain))
            {
                // The outer selection panel reuses the client menu separator color, and the inner
                // display panel gets the monitor-selection background.
                monitorSelectionPanel.BackColor = myClientMenuSeparatorColor;
                monitorDisplayPanel.BackColor = myMonitorSelectionBackgroundColor;
            }
        }

        internal void GetMonitorSelectionItemsStyle(out Color panelDefaultColor, out Color panelSelectedColor)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Returns the normal and hover background colors so the caller can switch item
                // panels between them itself.
                panelDefaultColor = myMonitorSelectionBackgroundColor;
                panelSelectedColor = myMonitorSelectionMouseOverColor;
            }
        }

        private Image GetInvertedCancelImage(Image initialImage)
        {
            using (new RVTrace(myTraceDomain))
            {
                // Works on a new Bitmap copy, so the source image is left unchanged.
                Bitmap image = new Bitmap(initialImage);
                for (int x = 0; x < image.Width; ++x)
                {
                    for (int y = 0; y < image.Height; ++y)
                    {
                        Color pixel = image.GetPixel(x, y);
                        // Inverts each channel and keeps alpha: white 255,255,255 becomes 0,0,0,
                        // and a transparent pixel stays transparent.
                        image.SetPixel(x, y, Color.FromArgb(pixel.A, 255 - pixel.R, 255 - pixel.G, 255 - pixel.B));
                    }
                }
                return image;
            }
        }
        
        /// <summary>
        /// Releases every cached font through the list. This also covers fonts held by fields that
        /// are not nulled here, since they all come from that list.
        /// </summary>
        public void Dispose()
        {
            using (new RVTrace(myTraceDomain))
            {
                // Each font is disposed only once, even when several fields shared it through
                // ParseFont's cache.
                foreach (var font in myFonts)
                {
                    font.Dispose();
                }
                myFonts.Clear();
                // Clearing the delegate makes any later GetConfigValue call return null.
                myFuncGetConfigurationValue = null;
                myCaptionFont = null;
                myButtonFont = null;
                myStandardTextFont = null;
                mySmallTextFont = null;
                myConnectionListFont = null;
                myMenuItemFont = null;
                myToolsButtonTooltipFont = null;
            }
        }
        
        // ---------------------------------------------------------------------
        // Implementation (Data part)

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(FontAndColorHandler));

        /// <summary>
        /// Source of all configuration values. It is set by LoadFontsAndColors and cleared by
        /// Dispose.
        /// </summary>
        private Func<string, string> myFuncGetConfigurationValue;

        // fonts
        private Font myCaptionFont;
        /// <summary>
        /// Font fields are per instance and may be null when their key is blank. They are not owned
        /// individually; myFonts owns them.
        /// </summary>
        private Font myButtonFont;
        private Font myStandardTextFont;
        private Font mySmallTextFont;
        private Font myConnectionListFont;
        private Font myMenuItemFont;
        private Font myTextBoxFont;
        private Font myToolsButtonTooltipFont;
        private Font myUACCoverPanelFont;
        private Font myDisclaimerPanelFont;

        // fonts colors
        private static Color myStandardFontColor;
        /// <summary>
        /// Color fields are static and keep default(Color) until the first LoadFontsAndColors. Once
        /// loaded, they are shared by all instances and the static draw methods, and Dispose does
        /// not reset them.
        /// </summary>
        private static Color myMenuFontColor;
        private static Color myConnectionItemFontColor;
        private static Color myConnectionItemSelectedFontColor;

        // colors
        private static Color mySeparatorLineColor;

        // elements colors
        private static Color myWorkAreaColor;
        /// <summary>
        /// Background and state colors for individual UI elements. Each is filled from the
        /// configuration key of the matching name in LoadFontsAndColors.
        /// </summary>
        private static Color myButtonColor;
        private static Color myButtonMouseDownColor;
        private static Color myButtonMouseOverColor;
        private static Color myButtonSelectedFrameColor;
        private static Color myHeaderTopColor;
        private static Color myHeaderBottomColor;
        private static Color myFooterTopColor;
        private static Color myFooterBottomColor;
        private static Color myConnectionSettingsColumnTitleColor;
        private static Color myConnectionItemColor;
        private static Color myConnectionItemSelectedColor;
        private static Color myDialogBorderColor;
        private static Color myEditBoxColor;
        private static Color myProgressBarBackColor;
        private static Color myProgressBarForeColor;
        private static Color myConnectionSettingsScrollbarDefaultColor;
        private static Color myConnectionSettingsScrollbarMouseOverColor;
        private static Color myConnectionSettingsScrollbarMouseClickColor;
        private static Color myClientMenuItemBackgroundColor;
        private static Color myClientMenuSeparatorColor;
        private static Color myClientMenuIconColor;
        private static Color myClientMenuItemMouseOverBackgroundColor;
        private static Color myToolsButtonTooltipBackgroundColor;
        private static Color myToolsButtonTooltipFontColor;
        private static Color myUACCoverPanelBackgroundColor;
        private static Color myUACCoverPanelFontColor;
        private static Color myDisclaimerPanelBackgroundColor;
        private static Color myDisclaimerPanelFontColor;
        private static Color myMonitorSelectionBackgroundColor;
        private static Color myMonitorSelectionMouseOverColor;
        private static Color myMessageBoxBackgroundColor;
        private static Color myMessageBoxBorderColor;
        private static Color myMessageBoxHeaderFontColor;
        private static Color myMessageBoxMsgFontColor;

        // SHUI configuration
        private static int myToolsButtonTooltipHeight = 27;
    }
}
