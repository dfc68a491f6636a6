using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Static holder for the attached properties and event handlers that give a ComboBox a hint,
    /// validation states, a border switch and a floating label; it keeps no per-instance state, so
    /// every value lives on the ComboBox itself.
    /// </summary>
    public class ComboBoxHelper : DependencyObject
    {        
        /// <summary>
        /// Gets the scroll viewer type of the Combo Box
        /// </summary>
        public static ScrollViewerTypes GetScrollViewerType(DependencyObject obj)
        {
            return (ScrollViewerTypes)obj.GetValue(ScrollViewerTypeProperty);
        }

        /// <summary>
        /// Sets the scroll viewer type of the Combo Box
        /// </summary>
        public static void SetScrollViewerType(DependencyObject obj, ScrollViewerTypes value)
        {
            obj.SetValue(ScrollViewerTypeProperty, value);
        }

        /// <summary>
        /// ScrollViewerTypeProperty property to attach scroll type to the Combo Box
        /// </summary>
        public static readonly DependencyProperty ScrollViewerTypeProperty = DependencyProperty.RegisterAttached(
            "ScrollViewerType", typeof(ScrollViewerTypes), typeof(ComboBoxHelper), new PropertyMetadata(ScrollViewerTypes.Desktop));
        
        #region ComboBox UX Properties

        /// <summary>
        /// ComboBoxHelper attached Hint property
        /// </summary>
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(string), typeof(ComboBoxHelper), new PropertyMetadata("Hint"));

        /// <summary>
        /// Gets the hint message for the ComboBox
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetHint(DependencyObject obj)
        {
            return (string)obj.GetValue(HintProperty);
        }

        /// <summary>
        /// Sets the hint message for the ComboBox
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetHint(DependencyObject obj, string value)
        {
            obj.SetValue(HintProperty, value);
        }

        /// <summary>
        /// ComboBoxHelper attached IsValueSelected property
        /// </summary>
        public static readonly DependencyProperty IsValueSelectedProperty = DependencyProperty.RegisterAttached(
            "IsValueSelected", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// ComboBoxHelper IsValueSelected property to enable disable hint
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsValueSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsValueSelectedProperty);
        }

        /// <summary>
        /// ComboBoxHelper IsValueSelected property to enable disable hint
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetIsValueSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsValueSelectedProperty, value);
        }

        /// <summary>
        /// ComboBoxHelper attached IsBorderVisible property
        /// </summary>
        public static readonly DependencyProperty IsBorderVisibleProperty = DependencyProperty.RegisterAttached(
            "IsBorderVisible", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(true));

        /// <summary>
        /// Gets the IsBorderVisibleProperty to set hide or show border
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsBorderVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBorderVisibleProperty);
        }

        /// <summary>
        /// Sets the IsBorderVisibleProperty to set hide or show border
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetIsBorderVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBorderVisibleProperty, value);
        }

        /// <summary>
        /// ComboBoxHelper attached Mandatory property
        /// </summary>
        public static readonly DependencyProperty MandatoryProperty = DependencyProperty.RegisterAttached(
            "Mandatory", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the status of the ComboBox if its mandatory to enable disable the mandatory message
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetMandatory(DependencyObject obj)
        {
            return (bool)obj.GetValue(MandatoryProperty);
        }

        /// <summary>
        /// Sets the status of the ComboBox if its mandatory
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetMandatory(DependencyObject obj, bool value)
        {
            obj.SetValue(MandatoryProperty, value);
        }

        /// <summary>
        /// ComboBoxHelper attached Safety property
        /// </summary>
        public static readonly DependencyProperty SafetyProperty = DependencyProperty.RegisterAttached(
            "Safety", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the status of the ComboBox if it has safety issue
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetSafety(DependencyObject obj)
        {
            return (bool)obj.GetValue(SafetyProperty);
        }

        /// <summary>
        /// Sets the status of the ComboBox if it has safety issue
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetSafety(DependencyObject obj, bool value)
        {
            obj.SetValue(SafetyProperty, value);
        }        

        /// <summary>
        /// ComboBoxHelper attached Success property
        /// </summary>
        public static readonly DependencyProperty SuccessProperty = DependencyProperty.RegisterAttached(
            "Success", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the status of the ComboBox if it has successful validation
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetSuccess(DependencyObject obj)
        {
            return (bool)obj.GetValue(SuccessProperty);
        }

        /// <summary>
        /// Sets the status of the ComboBox if it has successful validation
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetSuccess(DependencyObject obj, bool value)
        {
            obj.SetValue(SuccessProperty, value);
        }        

        /// <summary>
        /// ComboBoxHelper attached Error property
        /// </summary>
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.RegisterAttached(
            "Error", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the status of the ComboBox if it has error
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetError(DependencyObject obj)
        {
            return (bool)obj.GetValue(ErrorProperty);
        }

        /// <summary>
        /// Sets the status of the ComboBox if it has error
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetError(DependencyObject obj, bool value)
        {
            obj.SetValue(ErrorProperty, value);
        }      

        /// <summary>
        /// ComboBoxHelper attached ErrorMessageProperty property
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.RegisterAttached(
            "ErrorMessage", typeof(string), typeof(ComboBoxHelper), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets the ErrorMessage attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetErrorMessage(DependencyObject obj)
        {
            return (string)obj.GetValue(ErrorMessageProperty);
        }

        /// <summary>
        /// Sets the ErrorMessage attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetErrorMessage(DependencyObject obj, string value)
        {
            obj.SetValue(ErrorMessageProperty, value);
        }

        /// <summary>
        /// ComboBoxHelper attached HintTextProperty property
        /// </summary>
        public static readonly DependencyProperty HintTextProperty = DependencyProperty.RegisterAttached(
            "HintText", typeof(string), typeof(ComboBoxHelper), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets the HintText attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetHintText(DependencyObject obj)
        {
            return (string)obj.GetValue(HintTextProperty);
        }

        /// <summary>
        /// Sets the HintText attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetHintText(DependencyObject obj, string value)
        {
            obj.SetValue(HintTextProperty, value);
        }
        
        /// <summary>
        /// ComboBoxHelper attached HintTextVisibleProperty property
        /// </summary>
        public static readonly DependencyProperty HintTextVisibleProperty = DependencyProperty.RegisterAttached(
            "HintTextVisible", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the HintTextVisible attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetHintTextVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(HintTextVisibleProperty);
        }

        /// <summary>
        /// Sets the HintTextVisible attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetHintTextVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(HintTextVisibleProperty, value);
        }
        

        /// <summary>
        /// ComboBoxHelper attached IsAnimateProperty property
        /// </summary>
        public static readonly DependencyProperty IsAnimateProperty = DependencyProperty.RegisterAttached(
            "IsAnimate", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the IsAnimate attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsAnimate(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAnimateProperty);
        }

        /// <summary>
        /// Sets the IsAnimate attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetIsAnimate(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAnimateProperty, value);
        }
        
        /// <summary>
        /// ComboBoxHelper attached PlacementProperty property
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached(
            "Placement", typeof(PlacementMode), typeof(ComboBoxHelper), new PropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// Gets the Placement attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static PlacementMode GetPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(PlacementProperty);
        }

        /// <summary>
        /// Sets the Placement attached property value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(PlacementProperty, value);
        }
        //Helper events
        /// <summary>
        /// If InvokeEvents attached property value is set to true, this property would invoke additional events provided in this helper class
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetInvokeEvents(DependencyObject obj)
        {
            return (bool)obj.GetValue(InvokeEventsProperty);
        }

        /// <summary>
        /// If you want to invoke additional events provided in this helper class
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static void SetInvokeEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(InvokeEventsProperty, value);
        }

        /// <summary>
        /// Binary value whether you want to invoke additional events
        /// </summary>
        public static readonly DependencyProperty InvokeEventsProperty = DependencyProperty.RegisterAttached(
            "InvokeEvents", typeof(bool), typeof(ComboBoxHelper), new PropertyMetadata(false, InvokeEventsModeChanged));
        #endregion

        #region Combobox Property Changed
        /// <summary>
        /// Calls when the InvokeEvents value changes to add aditional events for the combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void InvokeEventsModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The handlers are attached on any change of InvokeEvents, whichever value it changes
            // to, and this method does not detach them, so each further change of the value adds
            // another subscription of every handler to the same ComboBox.
            if (sender is ComboBox comboBox)
            {
                comboBox.Loaded += Combobox_Loaded;
                comboBox.SelectionChanged += ComboBox_SelectionChanged;
                comboBox.PreviewMouseWheel += Combobox_PreviewMouseWheel;
                comboBox.PreviewKeyDown += Combobox_PreviewKeyDown;
                comboBox.DropDownClosed += Combobox_DropDownClosed;
                comboBox.DropDownOpened += Combobox_DropDownOpened;
                // Sync IsValueSelected right away, because a ComboBox that already has a
                // SelectedItem when InvokeEvents is set raises no SelectionChanged for it, and the
                // label would otherwise stay in its hint position.
                UpdateIsSelectedValue(comboBox);
            }
        }
        #endregion

        #region Combobox Event Handler
        /// <summary>
        /// Customized method to place combobox selected value in the label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A selection cleared to null leaves IsValueSelected unchanged here; only
            // UpdateIsSelectedValue resets it to false, from Loaded and mouse wheel.
            if (sender is ComboBox cmbBox && cmbBox.SelectedItem != null)
            {
                // Setting true only when an item exists keeps the label from floating while
                // nothing is chosen.
                SetIsValueSelected(cmbBox, true);
            }
        }

        /// <summary>
        /// Customized method to animate hint text when clicking on the combo box selection 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Combobox_DropDownOpened(object sender, System.EventArgs e)
        {
            // The hint animates up only while no value is selected; with a value the label is
            // already in its raised position and setting IsAnimate would move nothing.
            if (sender is ComboBox cmbBox && !GetIsValueSelected(cmbBox))
            {
                SetIsAnimate(cmbBox, true);
            }
        }

        /// <summary>
        /// If the combobox is closed, collapse the label if there is no selected combobox value 
        /// by exiting the IsAnimate attachedProperty to its previous state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Combobox_DropDownClosed(object sender, System.EventArgs e)
        {
            if (sender is ComboBox cmbBox)
            {
                // Always reset on close, even if a value was picked; from then on IsValueSelected,
                // not IsAnimate, keeps the label raised.
                SetIsAnimate(cmbBox, false);
            }
        }

        /// <summary>
        /// Customized method to handle combobox loaded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Combobox_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs after bindings have set SelectedItem, so this catches a selection that
            // came from data rather than from user input.
            UpdateIsSelectedValue(sender);
        }

        /// <summary>
        /// Customized method to handle combobox key down event such as Right, Down keys to animate  
        /// label with selected value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Combobox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down and Right move a closed ComboBox to a next item, so the label is raised before
            // the selection itself changes; other keys leave the flag to SelectionChanged.
            if (sender is ComboBox cmbBox && (e.Key == Key.Down || e.Key == Key.Right))
            {
                SetIsValueSelected(cmbBox, true);
            }
        }

        /// <summary>
        /// Customized method to handle combobox key wheel event to animate label with 
        /// selected value when wheel scroll down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        private static void Combobox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The cast result is not checked against null, so this handler relies on being
            // attached only to ComboBox instances, as InvokeEventsModeChanged does.
            ComboBox comboBox = sender as ComboBox;
            // A negative Delta is a wheel turn down, which steps the selection forward; the flag
            // is raised first so the label moves with the new value.
            if (e.Delta < 0)
            {
                SetIsValueSelected(comboBox, true);
            }
            // Runs after the step above and overrides it from SelectedItem, so with no item the
            // flag returns to false even after a downward turn.
            UpdateIsSelectedValue(sender);
        }
        #endregion

        #region Combobox Private Methods
        //Methods & Procedures
        /// <summary>
        /// Method to animate label if the combobox has a value selected already 
        /// make sure IsAnimate property is set true to animate the label with selected value
        /// </summary>
        /// <param name="sender"></param>
        [ExcludeFromCodeCoverage]
        private static void UpdateIsAnimate(object sender)
        {
            // Mirrors UpdateIsSelectedValue but drives IsAnimate instead; no handler in this class
            // calls it, so IsAnimate only follows the drop-down open and close events.
            if (sender is ComboBox cmbBox)
            {
                if (cmbBox.SelectedItem != null)
                {
                    SetIsAnimate(cmbBox, true);
                }
                else
                {
                    SetIsAnimate(cmbBox, false);
                }
            }
        }

        /// <summary>
        /// If the value has been already selected this function would update the propery IsValueSelected 
        /// and place the selected value on top of the underline.
        /// </summary>
        /// <param name="sender"></param>
        [ExcludeFromCodeCoverage]
        private static void UpdateIsSelectedValue(object sender)
        {
            // Non-ComboBox senders are ignored, so passing any other object leaves all attached
            // values unchanged.
            if (sender is ComboBox cmbBox)
            {
                // IsValueSelected becomes an exact copy of whether SelectedItem is non-null; an
                // item whose value is null still counts as not selected.
                if (cmbBox.SelectedItem != null)
                {
                    SetIsValueSelected(cmbBox, true);
                }
                else
                {
                    SetIsValueSelected(cmbBox, false);
                }
            }
        }
        #endregion
        
    }
}
