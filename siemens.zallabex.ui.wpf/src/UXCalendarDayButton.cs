/*
 * Defines a day button that keeps five calendar state flags as dependency properties and reports
 * click, double-click, enter, leave and left button down and up to an owning UXCalendar through
 * its OnDay methods. All five flags default to false and have internal setters, so only code in
 * this assembly changes them, while styles and triggers read them. Owner and OwnerCalendar come
 * from the two-argument constructor or the internal setters, and with a null Owner nothing is
 * passed on. Each override runs the base handler first, so button behaviour and Click handlers
 * come before the owner's reaction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using siemens.zallabex.ui.fonts;

namespace siemens.zallabex.ui.wpf
{
  [ExcludeFromCodeCoverage]
  public class UXCalendarDayButton : Button
  {
    #region Constructor

    /// <summary>
    /// Makes WPF look up a style keyed by UXCalendarDayButton rather than reusing the Button style.
    /// </summary>
    static UXCalendarDayButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(UXCalendarDayButton), new FrameworkPropertyMetadata(typeof(UXCalendarDayButton)));
    }

    public UXCalendarDayButton() : base()
    {
    }

    /// <summary>
    /// The parameterless constructor leaves Owner null, which turns off every forwarding override
    /// below.
    /// </summary>
    public UXCalendarDayButton(UXCalendar owner, UXCalendarItem ownerCalendar) : base()
    {
      this.Owner = owner;
      this.OwnerCalendar = ownerCalendar;
    }

    #endregion Constructor

    #region IsHighlighted DependencyProperty

    public static readonly DependencyProperty IsHighlightedProperty =
        DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(UXCalendarDayButton), 
        new PropertyMetadata(false));

    public bool IsHighlighted
    {
      get { return (bool)GetValue(IsHighlightedProperty); }
      internal set { SetValue(IsHighlightedProperty, value); }
    }

    #endregion IsHighlighted DependencyProperty

    #region IsInactive DependencyProperty

    public static readonly DependencyProperty IsInactiveProperty =
        DependencyProperty.Register("IsInactive", typeof(bool), typeof(UXCalendarDayButton),
        new PropertyMetadata(false));

    public bool IsInactive
    {
      get { return (bool)GetValue(IsInactiveProperty); }
      internal set { SetValue(IsInactiveProperty, value); }
    }

    #endregion IsInactive DependencyProperty

    #region IsSelected DependencyProperty

    public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register("IsSelected", typeof(bool), typeof(UXCalendarDayButton),
        new PropertyMetadata(false));

    public bool IsSelected
    {
      get { return (bool)GetValue(IsSelectedProperty); }
      internal set { SetValue(IsSelectedProperty, value); }
    }

    #endregion IsSelected DependencyProperty

    #region IsToday DependencyProperty

    public static readonly DependencyProperty IsTodayProperty =
        DependencyProperty.Register("IsToday", typeof(bool), typeof(UXCalendarDayButton),
        new PropertyMetadata(false));

    public bool IsToday
    {
      get { return (bool)GetValue(IsTodayProperty); }
      internal set { SetValue(IsTodayProperty, value); }
    }

    #endregion IsToday DependencyProperty

    #region IsRangeHover DependencyProperty

    public static readonly DependencyProperty IsRangeHoverProperty =
        DependencyProperty.Register("IsRangeHover", typeof(bool), typeof(UXCalendarDayButton),
        new PropertyMetadata(false));

    public bool IsRangeHover
    {
      get { return (bool)GetValue(IsRangeHoverProperty); }
      internal set { SetValue(IsRangeHoverProperty, value); }
    }

    #endregion IsRangeHover DependencyProperty

    #region Private Members

    internal UXCalendar Owner { get; set; }
    internal UXCalendarItem OwnerCalendar { get; set; }

    #endregion Private Members

    #region Overrides

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
      base.OnContentChanged(oldContent, newContent);
    }

    protected override void OnClick()
    {
      base.OnClick();

      if (this.Owner != null) this.Owner.OnDayClick(this);
    }

    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      if (this.Owner != null) this.Owner.OnDayDoubleClick(this, e);
    }

    /// <summary>
    /// Enter and leave reach the owner on every pointer crossing, with no filtering by pressed,
    /// selected or inactive state here.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);

      if (this.Owner != null) this.Owner.OnDayMouseEnter(this, e);
    }

    /// <summary>
    /// Button's base handler captures the mouse and marks the event handled. Under the Press click
    /// mode it also runs OnClick, so OnDayClick reaches the owner before OnDayMouseLeftButtonDown.
    /// </summary>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);

      if (this.Owner != null) this.Owner.OnDayMouseLeftButtonDown(this, e);
    }

    /// <summary>
    /// Under the default Release click mode, the base call may run OnClick first, so OnDayClick
    /// comes before OnDayMouseLeftButtonUp for the same release.
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);

      if (this.Owner != null) this.Owner.OnDayMouseLeftButtonUp(this, e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      if (this.Owner != null) this.Owner.OnDayMouseLeave(this, e);
    }

    #endregion Overrides
  }
}
