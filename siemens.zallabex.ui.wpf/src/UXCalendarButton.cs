/*
 * Defines a button that keeps calendar state flags as dependency properties and passes its click,
 * double-click and left-button-up events to an owning UXCalendar through that owner's OnMonth
 * methods. The owner links come only from the two-argument constructor or the internal setters.
 * While Owner is null, the button acts as a plain Button and passes nothing on. Each override
 * calls the base first, so Click handlers, commands and base mouse handling run before the owner
 * is told.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using siemens.zallabex.ui.fonts;

namespace siemens.zallabex.ui.wpf
{
  [ExcludeFromCodeCoverage]
  public class UXCalendarButton : Button
  {
    #region Constructor

    /// <summary>
    /// Points the default style key at this type, so WPF looks up a style keyed by UXCalendarButton
    /// instead of reusing the Button style.
    /// </summary>
    static UXCalendarButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(UXCalendarButton), new FrameworkPropertyMetadata(typeof(UXCalendarButton)));
    }

    public UXCalendarButton() : base()
    {
    }

    /// <summary>
    /// The parameterless constructor leaves both links null, which turns off all forwarding below.
    /// </summary>
    public UXCalendarButton(UXCalendar owner, UXCalendarItem ownerCalendar) : base()
    {
      this.Owner = owner;
      this.OwnerCalendar = ownerCalendar;
    }

    #endregion Constructor

    #region IsInactive DependencyProperty

    /// <summary>
    /// Defaults to false, and the internal setter lets only code in this assembly change it, while
    /// templates and triggers can still read it. HasSelectedDays follows the same pattern.
    /// </summary>
    public static readonly DependencyProperty IsInactiveProperty =
        DependencyProperty.Register("IsInactive", typeof(bool), typeof(UXCalendarButton),
        new PropertyMetadata(false));

    public bool IsInactive
    {
      get { return (bool)GetValue(IsInactiveProperty); }
      internal set { SetValue(IsInactiveProperty, value); }
    }

    #endregion IsInactive DependencyProperty

    #region HasSelectedDays DependencyProperty

    public static readonly DependencyProperty HasSelectedDaysProperty =
        DependencyProperty.Register("HasSelectedDays", typeof(bool), typeof(UXCalendarButton),
        new PropertyMetadata(false));

    public bool HasSelectedDays
    {
      get { return (bool)GetValue(HasSelectedDaysProperty); }
      internal set { SetValue(HasSelectedDaysProperty, value); }
    }

    #endregion HasSelectedDays DependencyProperty

    #region IsSelected DependencyProperty

    /// <summary>
    /// Unlike the two flags above, IsSelected and IsCurrentMonth have public setters, so any caller
    /// or binding can change them.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register("IsSelected", typeof(bool), typeof(UXCalendarButton),
        new PropertyMetadata(false));

    public bool IsSelected
    {
      get { return (bool)GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }

    #endregion IsSelected DependencyProperty

    #region IsCurrentMonth DependencyProperty

    public static readonly DependencyProperty IsCurrentMonthProperty =
        DependencyProperty.Register("IsCurrentMonth", typeof(bool), typeof(UXCalendarButton),
        new PropertyMetadata(false));

    public bool IsCurrentMonth
    {
      get { return (bool)GetValue(IsCurrentMonthProperty); }
      set { SetValue(IsCurrentMonthProperty, value); }
    }

    #endregion IsCurrentMonth DependencyProperty

    #region Private Members

    internal UXCalendar Owner { get; set; }
    internal UXCalendarItem OwnerCalendar { get; set; }

    #endregion Private Members

    #region Overrides

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    protected override void OnClick()
    {
      base.OnClick();

      if (this.Owner != null) this.Owner.OnMonthClick(this);
    }

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      if (this.Owner != null) this.Owner.OnMonthDoubleClick(this, e);
    }

    /// <summary>
    /// With Button's default Release click mode, the base call can already run OnClick, so the
    /// owner usually gets OnMonthClick before OnMonthMouseLeftButtonUp for the same release.
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);

      if (this.Owner != null) this.Owner.OnMonthMouseLeftButtonUp(this, e);
    }

    #endregion Overrides
  }
}
