using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Static helper that positions context menus around their owner control; offsets are computed
    /// into shared static fields right before each opening, so compute and apply must stay in the
    /// same call on the UI thread.
    /// </summary>
    public class ContextMenuHelper : DependencyObject
    {
        /// <summary>
        /// Public so styles can hook sub-menu Popup Loaded events to OnSubMenuPopupLoaded, which
        /// installs the left or right placement callback.
        /// </summary>
        public static readonly RoutedEventHandler SubMenuPopupLoaded = new RoutedEventHandler(OnSubMenuPopupLoaded);
        #region Context Menu Attached property Placement Mode
        /// <summary>
        /// ContextMenuHelper PlacementModeProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty PlacementModeProperty = DependencyProperty.RegisterAttached(
            "PlacementMode", typeof(PlacementMode), typeof(ContextMenuHelper), new PropertyMetadata(PlacementMode.Left, null, new CoerceValueCallback(OnPlacementModeChanged)));

        /// <summary>
        /// ContextMenuHelper PlacementModeProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static PlacementMode GetPlacementMode(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(PlacementModeProperty);
        }

        /// <summary>
        /// ContextMenuHelper PlacementModeProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetPlacementMode(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(PlacementModeProperty, value);
        }
        #endregion

        #region Context Menu Attached property Arrow Position
        /// <summary>
        /// ContextMenuHelper ArrowPositionProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty ArrowPositionProperty = DependencyProperty.RegisterAttached(
            "ArrowPosition", typeof(ArrowPosition), typeof(ContextMenuHelper), new PropertyMetadata(ArrowPosition.Top));

        /// <summary>
        /// ContextMenuHelper ArrowPositionProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ArrowPosition GetArrowPosition(DependencyObject obj)
        {
            return (ArrowPosition)obj.GetValue(ArrowPositionProperty);
        }

        /// <summary>
        /// ContextMenuHelper ArrowPositionProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetArrowPosition(DependencyObject obj, ArrowPosition value)
        {
            obj.SetValue(ArrowPositionProperty, value);
        }
        #endregion

        #region Context Menu Attached property Passive
        /// <summary>
        /// ContextMenuHelper PassiveProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty PassiveProperty = DependencyProperty.RegisterAttached(
            "Passive", typeof(bool), typeof(ContextMenuHelper), new PropertyMetadata(false));

        /// <summary>
        /// ContextMenuHelper PassiveProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetPassive(DependencyObject obj)
        {
            return (bool)obj.GetValue(PassiveProperty);
        }

        /// <summary>
        /// ContextMenuHelper PassiveProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetPassive(DependencyObject obj, bool value)
        {
            obj.SetValue(PassiveProperty, value);
        }
        #endregion

        #region Context Menu Attached property IsContextMenuOnLeftClick
        /// <summary>
        /// ContextMenuHelper attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetIsContextMenuOnLeftClick(DependencyObject obj, bool value)
        {
            obj.SetValue(IsContextMenuOnLeftClickProperty, value);
        }

        /// <summary>
        /// ContextMenuHelper attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsContextMenuOnLeftClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsContextMenuOnLeftClickProperty);
        }

        /// <summary>
        /// ContextMenuHelper IsContextMenuOnLeftClickProperty attached dependency property
        /// If this property value been set to true, then the context menu would open on left click on the button 
        /// which has a context menu, this would be additional option for opening context menu on left click apart 
        /// from right click
        /// </summary>
        public static readonly DependencyProperty IsContextMenuOnLeftClickProperty = DependencyProperty.RegisterAttached(
            "IsContextMenuOnLeftClick", typeof(bool), typeof(ContextMenuHelper), new PropertyMetadata(false, null, new CoerceValueCallback(HandleContextMenuOpening)));
        #endregion

        #region Context Menu Attached property Header
        /// <summary>
        /// ContextMenuHelper HeaderProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached(
            "Header", typeof(object), typeof(ContextMenuHelper), new PropertyMetadata(null));

        /// <summary>
        /// ContextMenuHelper HeaderProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetHeader(DependencyObject obj)
        {
            return obj.GetValue(HeaderProperty);
        }

        /// <summary>
        /// ContextMenuHelper HeaderProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetHeader(DependencyObject obj, object value)
        {
            obj.SetValue(HeaderProperty, value);
        }
        #endregion

        #region Context Menu Attached property Content
        /// <summary>
        /// ContextMenuHelper ContentProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.RegisterAttached(
            "Content", typeof(object), typeof(ContextMenuHelper), new PropertyMetadata(null));

        /// <summary>
        /// ContextMenuHelper ContentProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetContent(DependencyObject obj)
        {
            return obj.GetValue(ContentProperty);
        }

        /// <summary>
        /// ContextMenuHelper ContentProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetContent(DependencyObject obj, object value)
        {
            obj.SetValue(ContentProperty, value);
        }
        #endregion

        #region Context Menu Attached property Footer
        /// <summary>
        /// ContextMenuHelper FooterProperty attached dependency property
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.RegisterAttached(
            "Footer", typeof(object), typeof(ContextMenuHelper), new PropertyMetadata(null));

        /// <summary>
        /// ContextMenuHelper FooterProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetFooter(DependencyObject obj)
        {
            return obj.GetValue(FooterProperty);
        }

        /// <summary>
        /// ContextMenuHelper FooterProperty attached dependency property
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetFooter(DependencyObject obj, object value)
        {
            obj.SetValue(FooterProperty, value);
        }
        #endregion
        #region Context Menu Procedures
        /// <summary>
        /// Shared scratch values written by CalculateContextMenuPosition and read right after by
        /// the caller; they hold the result of the last calculation for any control.
        /// </summary>
        private static PlacementMode _placeMode;
        private static double _verticleOffset;
        private static double _horizontalOffset;

        /// <summary>
        /// IsContextMenuOnLeftClickProperty coerce handler which adds the mouse events needed if the context menu has to be open on mouse left click 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static object HandleContextMenuOpening(DependencyObject d, object e)
        {
            if (!(d is Control control))
                return e;

            // Remove before add so that repeated coercion of the same control keeps exactly one
            // subscription of each handler.
            control.PreviewMouseLeftButtonDown -= Btn_MouseLeftButtonDown;
            control.PreviewMouseRightButtonDown -= Btn_MouseRightButtonDown;
            control.PreviewMouseRightButtonUp -= Btn_PreviewMouseRightButtonUp;

            control.PreviewMouseLeftButtonDown += Btn_MouseLeftButtonDown;
            control.PreviewMouseRightButtonDown += Btn_MouseRightButtonDown;
            control.PreviewMouseRightButtonUp += Btn_PreviewMouseRightButtonUp;

            // Exact type match, so a class derived from ContextMenu does not get the Loaded
            // handler here.
            if (control.GetType() == typeof(ContextMenu))
            {
                control.Loaded += Btn_Loaded;
            }

            return e;
        }

        [ExcludeFromCodeCoverage]
        private static void Btn_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks right button up as handled so the default right-click opening after mouse up
            // does not run; the menu is opened on button down by Btn_MouseRightButtonDown.
            e.Handled = true;
        }

        /// <summary>
        /// This function handles the loaded event and opens the context menu if it is placed on a target or marked as passive  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Btn_Loaded(object sender, RoutedEventArgs e)
        {
            Control ctrl = sender as Control;

            // Applies when the sender is the ContextMenu itself, hosted in its Popup, with a
            // Control as target; the menu then opens at load unless its target opens menus on left
            // click.
            if (ctrl.GetType() == typeof(ContextMenu) && ctrl.Parent is Popup && (ctrl.Parent as Popup).PlacementTarget is Control)
            {
                Control control = (Control)((Popup)ctrl.Parent)?.PlacementTarget;

                PlacementMode mode = GetPlacementMode(control);
                // Writes the current value back so OnPlacementModeChanged coerces on the target
                // and wires its handlers even when PlacementMode was never set there.
                SetPlacementMode(control, mode);

                if (control != null && !GetIsContextMenuOnLeftClick(control))
                {
                    // The menu's own Width is used, which stays NaN unless set explicitly;
                    // CalculateContextMenuPosition then centres on the control's midpoint without
                    // subtracting half a width.
                    CalculateContextMenuPosition(control, ctrl.Width);
                    ((ContextMenu)ctrl).Visibility = Visibility.Visible;
                    ((ContextMenu)ctrl).Placement = _placeMode;
                    ((ContextMenu)ctrl).VerticalOffset = _verticleOffset;
                    ((ContextMenu)ctrl).HorizontalOffset = _horizontalOffset;
                    ((ContextMenu)ctrl).IsOpen = true;
                }
            }

            // A control without a ContextMenu has nothing more to open.
            if (ctrl.ContextMenu == null)
                return;

            // A Passive menu opens as soon as its owner loads, without a click, but not while the
            // main window is Topmost.
            if ((ctrl.ContextMenu.GetValue(PassiveProperty) as bool? ?? false) && !Application.Current.MainWindow.Topmost)
            {
                CalculateContextMenuPosition(ctrl, ctrl.ContextMenu.Width);
                ctrl.ContextMenu.Visibility = Visibility.Visible;
                ctrl.ContextMenu.PlacementTarget = ctrl;
                ctrl.ContextMenu.Placement = _placeMode;
                ctrl.ContextMenu.VerticalOffset = _verticleOffset;
                ctrl.ContextMenu.HorizontalOffset = _horizontalOffset;
                ctrl.ContextMenu.IsOpen = true;
            }

        }

        /// <summary>
        /// Mouse right button down handler which opens the context menu, or swallows the click if the context menu opens on left click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Control btn = sender as Control;

            if (btn.ContextMenu == null)
                return;

            // With left-click opening on, the right press is marked handled and the menu does not
            // open on right click.
            if (GetIsContextMenuOnLeftClick(btn))
            {
                e.Handled = true;
                return;
            }

            // Offsets must be computed before they are copied into the menu, since they come from
            // the static fields.
            CalculateContextMenuPosition(btn, btn.ContextMenu.Width);
            btn.ContextMenu.Visibility = Visibility.Visible;
            // Target and placement are set each time, so the menu follows this control even if it
            // was last opened for another one.
            btn.ContextMenu.PlacementTarget = btn;
            btn.ContextMenu.Placement = _placeMode;
            btn.ContextMenu.VerticalOffset = _verticleOffset;
            btn.ContextMenu.HorizontalOffset = _horizontalOffset;
            btn.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Mouse left button down handler which opens the context menu if it has to be opened on mouse left click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Control btn = sender as Control;

            if (btn.ContextMenu == null)
                return;

            // Without left-click opening the left press is passed on untouched.
            if (GetIsContextMenuOnLeftClick(btn))
            {
                CalculateContextMenuPosition(btn, btn.ContextMenu.Width);
                btn.ContextMenu.Visibility = Visibility.Visible;
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.Placement = _placeMode;
                btn.ContextMenu.VerticalOffset = _verticleOffset;
                btn.ContextMenu.HorizontalOffset = _horizontalOffset;
                btn.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        ///  Adds the loaded and mouse events when the placement mode is set
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static object OnPlacementModeChanged(DependencyObject d, object e)
        {
            if (d is Control control)
            {
                // Remove before add keeps one subscription per handler however often PlacementMode
                // is set.
                control.Loaded -= Btn_Loaded;
                control.PreviewMouseLeftButtonDown -= Btn_MouseLeftButtonDown;
                control.PreviewMouseRightButtonDown -= Btn_MouseRightButtonDown;

                control.Loaded += Btn_Loaded;
                control.PreviewMouseLeftButtonDown += Btn_MouseLeftButtonDown;
                control.PreviewMouseRightButtonDown += Btn_MouseRightButtonDown;
            }

            return e;
        }

        /// <summary>
        /// Calculates the context menu position based on the placementmode property value
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static void CalculateContextMenuPosition(DependencyObject d, double width)
        {
            if (!(d is Control control))
            {
                return;
            }

            // Reached only for a Control, so the null-conditional here only guards ContextMenu.
            if (control?.ContextMenu == null)
            {
                return;
            }

            // Placement is read from the owner control, not from the menu.
            _placeMode = GetPlacementMode(d);

            switch (_placeMode)
            {
                case PlacementMode.Left:
                    // A Passive menu is centred vertically on the control: with menu 100 and
                    // control 40 high the offset is -(100 - 40) / 2 = -30. Otherwise the offset is
                    // half the control height, e.g. -20 for 40.
                    _verticleOffset = GetPassive(control.ContextMenu) ? -(control.ContextMenu.ActualHeight - control.ActualHeight) / 2 : -(control.ActualHeight / 2);
                    // 8 pixels of horizontal gap away from the control; Right uses +8.
                    _horizontalOffset = -8;
                    break;

                case PlacementMode.Right:
                    _verticleOffset = GetPassive(control.ContextMenu) ? -(control.ContextMenu.ActualHeight - control.ActualHeight) / 2 : -(control.ActualHeight / 2);
                    _horizontalOffset = 8;
                    break;

                case PlacementMode.Top:
                    _verticleOffset = -8;
                    if (!double.IsNaN(width) || width.Equals(0))
                    {
                        // Centres the menu on the control: control 200 wide and menu 120 gives 100
                        // - 60 = 40.
                        _horizontalOffset = (control.ActualWidth / 2) - (width / 2);
                    }
                    else
                    {
                        _horizontalOffset = (control.ActualWidth / 2);
                    }
                    break;

                case PlacementMode.Bottom:
                    // 8 pixels of gap below the control; Top uses -8 above it.
                    _verticleOffset = 8;
                    // A NaN or zero width cannot be halved into a centre, so the offset is half
                    // the control width only: 200 wide gives 100.
                    if (!double.IsNaN(width) && !width.Equals(0))
                    {
                        _horizontalOffset = (control.ActualWidth / 2) - (width / 2);
                    }
                    else
                    {
                        _horizontalOffset = (control.ActualWidth / 2);
                    }
                    break;

                case PlacementMode.Center:
                    // Center mode places the menu over the target centre with no offset.
                    _verticleOffset = 0;
                    _horizontalOffset = 0;
                    break;

                default:
                    // Any other mode falls back to Bottom and offsets by the full control size,
                    // placing the menu past its bottom right corner.
                    _placeMode = PlacementMode.Bottom;
                    _verticleOffset = control.ActualHeight;
                    _horizontalOffset = control.ActualWidth;
                    break;
            }
        }

        /// <summary>
        /// All submenus Popup loaded event handler which helps to adjust the popup placemant 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void OnSubMenuPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is Popup popup)
            {
                // The callback only applies when the Popup's Placement is Custom.
                popup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(placePopup);
            }
        }

        /// <summary>
        /// This callback is to set the custom placements for the popup, this popup callbak function would provide 
        /// the list of multiple placements CustomPopupPlacement to adjust left or right sided placement
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        private static CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            // The first placement, to the left, is tried before the right one: the popup sits its
            // full width plus 12 pixels to the left, e.g. X = -212 for a 200 wide popup.
            CustomPopupPlacement leftPlacement = new CustomPopupPlacement(new Point(-popupSize.Width - 12, 0), PopupPrimaryAxis.Vertical);
            // Used when the left position does not fit on screen; the popup sits at the target
            // origin with no offset.
            CustomPopupPlacement rightPlacement = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[] { leftPlacement, rightPlacement };
        }
        #endregion
    }
}
