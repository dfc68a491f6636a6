/*
 * Turns a ListBox into a step indicator whose items are UXStepperItem elements built from
 * ItemTemplate. A collection set on StepperItemSource, or an ItemsSource present when the template
 * is applied, is converted item by item. Each copy of the template has its bindings pointed at the
 * matching property values of the source object. ItemsSource is then cleared and the built
 * elements are placed in Items directly. ActiveStep is a 1-based step number kept in step with
 * SelectedIndex in both directions, and each change clamps it to the item count and sets the
 * enabled, complete and active flags of every item. Collection-changed notifications rebuild all
 * items while keeping the active step.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace siemens.zallabex.ui.wpf
{
	public class UXStepper : ListBox
	{
		static UXStepper()
		{
			// Makes the theme style keyed on the UXStepper type apply instead of the inherited
			// ListBox style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(UXStepper), new FrameworkPropertyMetadata(typeof(UXStepper)));
		}

		/// <summary>
		/// Dependency property used to bind UXStepper,as bindable.
		/// </summary>
		public static readonly DependencyProperty StepperItemSourceProperty =
			DependencyProperty.Register("StepperItemSource", typeof(IEnumerable), typeof(UXStepper),
			new FrameworkPropertyMetadata(null, StepperItemSourceChanged));

		/// <summary>
		/// Gets and sets the list of items to be binded to UXStepper.
		/// </summary>
		public IEnumerable StepperItemSource
		{
			set { SetValue(StepperItemSourceProperty, value); }
			get { return (IEnumerable)GetValue(StepperItemSourceProperty); }
		}

		[ExcludeFromCodeCoverage]
		private static void StepperItemSourceChanged(DependencyObject d,
		DependencyPropertyChangedEventArgs e)
		{
			// The property is registered with UXStepper as owner, so d is the stepper whose
			// StepperItemSource changed.
			UXStepper uXStepper = d as UXStepper;

			if (e.OldValue != null)
			{
				INotifyCollectionChanged oldObservableCollection = e.OldValue as INotifyCollectionChanged;
				if (oldObservableCollection != null)
				{
					// Detaches from the previous collection so its later changes no longer rebuild
					// this stepper.
					oldObservableCollection.CollectionChanged -= uXStepper.SelectionListChanged;
				}

				uXStepper.BindItemSourceToStepper(e.OldValue as IEnumerable);
			}

			if (e.NewValue != null)
			{
				INotifyCollectionChanged observableCollection = e.NewValue as INotifyCollectionChanged;
				if (observableCollection != null)
				{
					// Any add, remove or reset in an observable source triggers a full rebuild
					// through SelectionListChanged.
					observableCollection.CollectionChanged += uXStepper.SelectionListChanged;
				}

				uXStepper.BindItemSourceToStepper(e.NewValue as IEnumerable);
			}
        }

		[ExcludeFromCodeCoverage]
		private void SelectionListChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Rebuilds every item from the whole collection rather than applying only the changed
			// entries.
			this.BindItemSourceToStepper(sender as IEnumerable);
		}


		/// <summary>
		/// Dependency property used to bind active step, Which is observable.
		/// </summary>
		public static readonly DependencyProperty ActiveStepProperty =
			DependencyProperty.Register("ActiveStep", typeof(int), typeof(UXStepper),
			new PropertyMetadata(0, ActiveStepChangeHandler));

		/// <summary>
		/// Gets and sets active step to be binded to UXStepper.
		/// </summary>
		public int ActiveStep
		{
			// ActiveStep is 1-based, and 0 means no step is selected; the change handler clamps
			// values outside 0 to Items.Count.
			set { SetValue(ActiveStepProperty, value); }
			get { return (int)GetValue(ActiveStepProperty); }
		}

		/// <summary>
		/// Dependency property used to bind the stepper width, Which is observable.
		/// </summary>
		public static readonly DependencyProperty IsCondensedProperty =
			DependencyProperty.Register("IsCondensed", typeof(bool), typeof(UXStepper),
			new PropertyMetadata(false));

		/// <summary>
		/// Gets and sets stepper state to be binded to UXStepper.
		/// </summary>
		public bool IsCondensed
		{
			set { SetValue(IsCondensedProperty, value); }
			get { return (bool)GetValue(IsCondensedProperty); }
		}
		//Dependency Property for the stepper color type
		public static readonly DependencyProperty StepperColorProperty =
			DependencyProperty.Register("StepperColor", typeof(StepperColorType), typeof(UXStepper),
			new PropertyMetadata(StepperColorType.Neutral));

		/// <summary>
		/// Has no change callback, so setting it neither rebuilds the items nor changes the
		/// selection.
		/// </summary>
		public StepperColorType StepperColor
		{
			set
			{
				SetValue(StepperColorProperty, value);
			}
			get
			{
				return (StepperColorType)GetValue(StepperColorProperty);
			}
		}

		public static readonly DependencyProperty IsIdleStateProperty =
			DependencyProperty.Register("IsIdleState", typeof(bool), typeof(UXStepper), new PropertyMetadata(false));

		/// <summary>
		/// Like StepperColor, a plain stored flag with no change callback.
		/// </summary>
		public bool IsIdleState
		{
			set { SetValue(IsIdleStateProperty, value); }
			get { return (bool)GetValue(IsIdleStateProperty); }
		}

		[ExcludeFromCodeCoverage]
		protected override DependencyObject GetContainerForItemOverride()
		{
			// Wraps any item that is not already a UXStepperItem in a new one.
			return new UXStepperItem();
		}

		[ExcludeFromCodeCoverage]
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			// Elements built by BindItemSourceToStepper are UXStepperItem, so they are shown
			// directly without a second wrapper.
			return item is UXStepperItem;
		}

		[ExcludeFromCodeCoverage]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// With no ItemsSource, the items were added directly and only need their dividers and
			// step state set.
			if (ItemsSource == null)
			{
				ApplyDividerVisibility();
			}
			else
			{
				// Items mirrors ItemsSource at this point, so the parameterless overload converts
				// those entries and then clears ItemsSource.
				this.BindItemSourceToStepper();
			}
		}

		[ExcludeFromCodeCoverage]
		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			// SelectedIndex -1 gives ActiveStep 0. Setting the same value that
			// ActiveStepChangeHandler just derived does not raise the change callback again, so
			// the two directions do not loop.
			this.ActiveStep = this.SelectedIndex + 1;
			base.OnSelectionChanged(e);
		}

		/// <summary>
		/// EnableAndDisableButton - Enables and completes the steps up to the given step, disables the later ones and marks the given step as active.
		/// </summary>
		/// <param name="uXStepper"></param>
		/// <param name="stepNumber"></param>

		[ExcludeFromCodeCoverage]
		public static void EnableAndDisableButton(UXStepper uXStepper, int stepNumber)
		{
			// stepNumber is a zero-based index. For example, with 4 items and stepNumber 1, items
			// 0 and 1 are enabled and complete, items 2 and 3 are disabled and incomplete, and
			// item 1 is active. Every item must be a UXStepperItem for these casts to succeed.
			for (int i = 0; i < uXStepper.Items.Count; i++)
			{
				(uXStepper.Items[i] as UXStepperItem).IsActive = false;
				if (stepNumber < i)
				{
					(uXStepper.Items[i] as UXStepperItem).IsEnabled = false;
					(uXStepper.Items[i] as UXStepperItem).IsComplete = false;
				}
				else
				{
					(uXStepper.Items[i] as UXStepperItem).IsEnabled = true;
					(uXStepper.Items[i] as UXStepperItem).IsComplete = true;
				}
				// Items[stepNumber] is set active only when stepNumber is between 0 and
				// Items.Count - 1. With stepNumber -1 (ActiveStep 0) no step is marked active.
				if (!(stepNumber < 0 || stepNumber >= uXStepper.Items.Count))
				{
					(uXStepper.Items[stepNumber] as UXStepperItem).IsActive = true;
				}
			}
		}

		[ExcludeFromCodeCoverage]
		private static void ActiveStepChangeHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UXStepper uXStepper = d as UXStepper;
			// The upper clamp is skipped while Items is empty, so an ActiveStep set before the
			// items exist is kept until they are built.
			if (uXStepper.ActiveStep > uXStepper.Items.Count && uXStepper.Items.Count != 0)
			{
				// Reassigning re-enters this handler with the clamped value. For example, with 4
				// items, 7 becomes 4, and the outer call then reads the same 4 and ends in
				// SelectedIndex 3.
				uXStepper.ActiveStep = uXStepper.Items.Count;
			}
			if (uXStepper.ActiveStep < 0)
			{
				uXStepper.ActiveStep = 0;
			}
			// The event args are not read, so ApplyDividerVisibility can call this handler with
			// empty args to reapply the current step.
			uXStepper.SelectedIndex = uXStepper.ActiveStep - 1;
			EnableAndDisableButton(uXStepper, uXStepper.SelectedIndex);
		}

		/// <summary>
		/// Holds ActiveStep across a rebuild. Clearing Items drops the selection, and
		/// OnSelectionChanged then resets ActiveStep to 0.
		/// </summary>
		private int _ActiveStepValue;

		/// <summary>
		/// Populate the UXStepperItem based on IEnumerable objects.
		/// </summary>

		[ExcludeFromCodeCoverage]
		private void BindItemSourceToStepper()
		{
			System.Collections.Generic.List<UXStepperItem> uXStepperItemList = new System.Collections.Generic.List<UXStepperItem>();
			// For example, if ActiveStep is 3 before the rebuild, it briefly becomes 0 when Items
			// is cleared. It is then restored to 3, which selects index 2 and marks items 0 to 2
			// complete.
			_ActiveStepValue = ActiveStep;
			foreach (object item in Items)
			{
				if (ItemTemplate != null)
				{
					// LoadContent creates a fresh element tree on each call, so every source item
					// gets its own UXStepperItem.
					FrameworkElement frameworkElement = ItemTemplate.LoadContent() as FrameworkElement;

					if (frameworkElement != null)
					{
						// Reads the property names that the template's bindings refer to. These
						// names are matched against the public properties of the source item.
						string labelPath = this.GetBindingValue(UXStepperItem.LabelProperty, frameworkElement);
						string informationPath = this.GetBindingValue(UXStepperItem.InformationProperty, frameworkElement);
						string typePath = this.GetBindingValue(UXStepperItem.TypeProperty, frameworkElement);
						string toolTipPath = this.GetBindingValue(UXStepperItem.ToolTipProperty, frameworkElement);
				        string toolTipTitlePath = GetBindingValue(UXStepperItem.ToolTipTitleProperty, frameworkElement);
                        string toolTipSourcePath = GetBindingValue(UXStepperItem.ToolTipSourceProperty, frameworkElement);

                        // Properties are matched by exact, case-sensitive name.
                        Type type = item.GetType();
                        System.Collections.Generic.IList<PropertyInfo> propertiesList = new System.Collections.Generic.List<PropertyInfo>(type.GetProperties());

						foreach (PropertyInfo property in propertiesList)
						{
							if (labelPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.LabelProperty);
							}
							if (informationPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.InformationProperty);
							}
							if (toolTipPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipProperty);
							}
							if (typePath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.TypeProperty);
							}
							if (toolTipTitlePath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipTitleProperty);
							}
							if (toolTipSourcePath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipSourceProperty);
							}
						}
						// The root element of the template is expected to be a UXStepperItem.
						uXStepperItemList.Add(frameworkElement as UXStepperItem);
					}
				}
			}
			// ItemsControl rejects direct changes to Items while ItemsSource is set, so it is
			// cleared before the built elements are added.
			this.ClearValue(ItemsSourceProperty);

			// When nothing was built, the existing Items are left in place.
			if (uXStepperItemList.Count > 0)
			{
				Items.Clear();
			}

			foreach (UXStepperItem uXStepperItem in uXStepperItemList)
			{
				this.Items.Add(uXStepperItem);
			}

			// Reassigning ActiveStep runs the clamp against the new item count.
			ActiveStep = _ActiveStepValue;
			// Also reapplies the step state through ActiveStepChangeHandler.
			ApplyDividerVisibility();
		}
		/// <summary>
		/// Does the same as the parameterless overload, but iterates the given collection instead
		/// of Items.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private void BindItemSourceToStepper(IEnumerable sItems)
		{
			System.Collections.Generic.List<UXStepperItem> uXStepperItemList = new System.Collections.Generic.List<UXStepperItem>();
			_ActiveStepValue = ActiveStep;
			foreach (object item in sItems)
			{
				if (ItemTemplate != null)
				{
					FrameworkElement frameworkElement = ItemTemplate.LoadContent() as FrameworkElement;

					if (frameworkElement != null)
					{
						string labelPath = this.GetBindingValue(UXStepperItem.LabelProperty, frameworkElement);
						string informationPath = this.GetBindingValue(UXStepperItem.InformationProperty, frameworkElement);
						string typePath = this.GetBindingValue(UXStepperItem.TypeProperty, frameworkElement);
						string toolTipSourcePath = this.GetBindingValue(UXStepperItem.ToolTipSourceProperty, frameworkElement);
						string toolTipPath = this.GetBindingValue(UXStepperItem.ToolTipProperty, frameworkElement);
						string toolTipTitlePath = GetBindingValue(UXStepperItem.ToolTipTitleProperty, frameworkElement);

						Type type = item.GetType();
						System.Collections.Generic.IList<PropertyInfo> propertiesList = new System.Collections.Generic.List<PropertyInfo>(type.GetProperties());

						foreach (PropertyInfo property in propertiesList)
						{
							if (labelPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.LabelProperty);
							}
							if (informationPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.InformationProperty);
							}
							if (toolTipSourcePath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipSourceProperty);
							}
							if (toolTipPath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipProperty);
							}
							if (typePath.Equals(property.Name))
							{
								BindProperty(item, frameworkElement, property, UXStepperItem.TypeProperty);
							}
							if (toolTipTitlePath.Equals(property.Name))
							{ 
								BindProperty(item, frameworkElement, property, UXStepperItem.ToolTipTitleProperty);
							}
						}
						uXStepperItemList.Add(frameworkElement as UXStepperItem);
					}
				}
			}
			// As in the other overload, ItemsSource is cleared so that Items can be modified
			// directly.
			this.ClearValue(ItemsSourceProperty);

			if (uXStepperItemList.Count > 0)
			{
				Items.Clear();
			}

			foreach (UXStepperItem uXStepperItem in uXStepperItemList)
			{
				this.Items.Add(uXStepperItem);
			}

			ActiveStep = _ActiveStepValue;
			ApplyDividerVisibility();
		}

		[ExcludeFromCodeCoverage]
		private string GetBindingValue(DependencyProperty dependencyProperty, FrameworkElement frameworkobject)
		{
			string propertyPath = string.Empty;
			// The binding path is returned only when the template sets a Binding on the property,
			// and it is the path string as written in the template.
			if (frameworkobject.GetBindingExpression(dependencyProperty) != null && frameworkobject.GetBindingExpression(dependencyProperty).ParentBinding != null)
			{
				propertyPath = frameworkobject.GetBindingExpression(dependencyProperty).ParentBinding.Path.Path;
			}
			return propertyPath;
		}

		[ExcludeFromCodeCoverage]
		private static void BindProperty(object item, FrameworkElement frameworkobject, PropertyInfo property, DependencyProperty dependencyProperty)
		{
			// Reads the current value of the property once.
			object itemPropertyValue = property.GetValue(item, null);
			Binding binding = new Binding();
			// With Source set and no Path, the target shows this value itself. Later changes to
			// the item's property therefore appear only after a rebuild.
			binding.Source = itemPropertyValue;
			frameworkobject.SetBinding(dependencyProperty, binding);
		}

		/// <summary>
		/// Make sure the first item and last item divider is hidden.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private void ApplyDividerVisibility()
		{
			// The last item's left divider and the first item's right divider are collapsed. With
			// a single item, both dividers of that item are hidden.
			if (Items.Count > 0)
			{
				(Items[Items.Count - 1] as UXStepperItem).LeftDividerVisibility = Visibility.Collapsed;
				(Items[0] as UXStepperItem).RightDividerVisibility = Visibility.Collapsed;
				// Reapplies the enabled, complete and active flags to the current items.
				ActiveStepChangeHandler(this, new DependencyPropertyChangedEventArgs());
			}
		}
	}
}
