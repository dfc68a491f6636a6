/*
 * Holds image sources for a control's enabled, pressed, disabled and mouse-over states, plus
 * dark-theme and light-theme variants of each. The variants are not applied when they are set.
 * Only when ThemeManager raises ThemeChanged does the handler copy each tracked object's dark or
 * light variants into the four plain state properties. The choice depends on whether CurrentTheme
 * equals "Dark". An object is tracked only after SetDarkThemeEnabledImage or
 * SetLightThemeEnabledImage is called on it, and those setters also subscribe the handler.
 * Tracking uses weak references in a static list, so tracked elements can still be
 * garbage-collected. Dead entries are pruned when objects are added and on each theme change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    public class ImageHelper : DependencyObject
    {
        /// <summary>
        /// No metadata is passed, so this property and every other image property here defaults to
        /// null.
        /// </summary>
        public static readonly DependencyProperty EnabledImageSourceProperty =
        DependencyProperty.RegisterAttached("EnabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetEnabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(EnabledImageSourceProperty);
        }

        public static void SetEnabledImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(EnabledImageSourceProperty, value);
        }

        public static readonly DependencyProperty PressedImageSourceProperty =
        DependencyProperty.RegisterAttached("PressedImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetPressedImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(PressedImageSourceProperty);
        }

        public static void SetPressedImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(PressedImageSourceProperty, value);
        }

        public static readonly DependencyProperty DisabledImageSourceProperty =
        DependencyProperty.RegisterAttached("DisabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetDisabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DisabledImageSourceProperty);
        }

        public static void SetDisabledImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DisabledImageSourceProperty, value);
        }

        public static readonly DependencyProperty MouseOverImageSourceProperty =
        DependencyProperty.RegisterAttached("MouseOverImageSource", typeof(ImageSource), typeof(ImageHelper));    
        
        public static ImageSource GetMouseOverImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(MouseOverImageSourceProperty);
        }

        public static void SetMouseOverImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(MouseOverImageSourceProperty, value);
        }

        public static readonly DependencyProperty DarkThemeEnabledImageSourceProperty =
        DependencyProperty.RegisterAttached("DarkThemeEnabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetDarkThemeEnabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DarkThemeEnabledImageSourceProperty);
        }

        /// <summary>
        /// The list is shared across the whole application. It holds weak references, so enrolling
        /// an element does not keep it alive after its owner releases it.
        /// </summary>
        private static List<WeakReference<DependencyObject>> depObjs = new List<WeakReference<DependencyObject>>();

        /// <summary>
        /// Walks the list from the end so that RemoveAt(i) shifts only entries already visited.
        /// Along the way it drops collected targets and notes whether obj is already present, then
        /// appends obj only if it was not found. For example, adding B to [A, dead, B] finds B at
        /// index 2, removes the dead entry at index 1, and leaves [A, B] with no new entry.
        /// </summary>
        private static void AddDepObj(DependencyObject obj)
        {
            bool found = false;
            for (int i = depObjs.Count - 1; i >= 0; i--)
            {
                DependencyObject target;
                if (!depObjs[i].TryGetTarget(out target))
                    depObjs.RemoveAt(i);
                else if (ReferenceEquals(target, obj))
                    found = true;
            }
            if (!found)
                depObjs.Add(new WeakReference<DependencyObject>(obj));
        }
        /// <summary>
        /// The value is captured when the class initializes, and the handler overwrites it before
        /// reading it.
        /// </summary>
        private static string theme = ThemeManager.CurrentTheme;


        public static void SetDarkThemeEnabledImage(DependencyObject obj, ImageSource value)
        {
            // Removing before adding keeps exactly one subscription of the static handler, however
            // many objects call this setter. Removing a handler that was never added has no
            // effect. Without the removal, the handler would run once per call on every theme
            // change.
            ThemeManager.ThemeChanged -= ThemeManager_ThemeChanged;
            ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
            obj.SetValue(DarkThemeEnabledImageSourceProperty, value);
            // The check keeps one entry per object, so each object is updated once per
            // theme change.
            AddDepObj(obj);
        }

        public static readonly DependencyProperty LightThemeEnabledImageSourceProperty =
        DependencyProperty.RegisterAttached("LightThemeEnabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetLightThemeEnabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(LightThemeEnabledImageSourceProperty);
        }

        public static void SetLightThemeEnabledImage(DependencyObject obj, ImageSource value)
        {
            // This uses the same single-subscription pattern as SetDarkThemeEnabledImage, so
            // either enabled-image setter is enough to enroll the object.
            ThemeManager.ThemeChanged -= ThemeManager_ThemeChanged;
            ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
            obj.SetValue(LightThemeEnabledImageSourceProperty, value);
            AddDepObj(obj);
        }

        public static readonly DependencyProperty DarkThemePressedImageSourceProperty =
        DependencyProperty.RegisterAttached("DarkThemePressedImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetDarkThemePressedImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DarkThemePressedImageSourceProperty);
        }

        /// <summary>
        /// This setter neither enrolls the object nor subscribes the handler. The value is copied
        /// into PressedImageSource only if one of the enabled-image setters has also been called on
        /// the same object. The disabled and mouse-over variant setters below behave the same way.
        /// </summary>
        public static void SetDarkThemePressedImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DarkThemePressedImageSourceProperty, value);
        }

        public static readonly DependencyProperty LightThemePressedImageSourceProperty =
        DependencyProperty.RegisterAttached("LightThemePressedImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetLightThemePressedImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(LightThemePressedImageSourceProperty);
        }

        public static void SetLightThemePressedImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(LightThemePressedImageSourceProperty, value);
        }

        public static readonly DependencyProperty DarkThemeMouseOverImageSourceProperty =
        DependencyProperty.RegisterAttached("DarkThemeMouseOverImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetDarkThemeMouseOverImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DarkThemeMouseOverImageSourceProperty);
        }

        public static void SetDarkThemeMouseOverImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DarkThemeMouseOverImageSourceProperty, value);
        }

        public static readonly DependencyProperty LightThemeMouseOverImageSourceProperty =
        DependencyProperty.RegisterAttached("LightThemeMouseOverImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetLightThemeMouseOverImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(LightThemeMouseOverImageSourceProperty);
        }
        public static void SetLightThemeMouseOverImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(LightThemeMouseOverImageSourceProperty, value);
        }

        public static readonly DependencyProperty DarkThemeDisabledImageSourceProperty =
        DependencyProperty.RegisterAttached("DarkThemeDisabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetDarkThemeDisabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DarkThemeDisabledImageSourceProperty);
        }

        public static void SetDarkThemeDisabledImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DarkThemeDisabledImageSourceProperty, value);
        }

        public static readonly DependencyProperty LightThemeDisabledImageSourceProperty =
        DependencyProperty.RegisterAttached("LightThemeDisabledImageSource", typeof(ImageSource), typeof(ImageHelper));

        public static ImageSource GetLightThemeDisabledImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(LightThemeDisabledImageSourceProperty);
        }

        public static void SetLightThemeDisabledImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(LightThemeDisabledImageSourceProperty, value);
        }
        [ExcludeFromCodeCoverage]
        private static void ThemeManager_ThemeChanged(object sender, EventArgs e)
        {
            theme = ThemeManager.CurrentTheme;
            // Collected targets are pruned before the loop so the list stops growing with dead
            // entries between additions.
            depObjs.RemoveAll(r => { DependencyObject t; return !r.TryGetTarget(out t); });
            foreach (var depObjRef in depObjs)
            {
                DependencyObject depObj;
                // This skips any entry whose target is no longer available when it is reached.
                if (!depObjRef.TryGetTarget(out depObj))
                    continue;
                // This is an exact, case-sensitive string comparison. Any other value, including
                // null, selects the light-theme variants.
                if (theme == "Dark")
                {
                    // Each unset variant is null, so it overwrites the matching state image with
                    // null. These setters do not modify depObjs, so the foreach enumeration stays
                    // valid.
                    SetEnabledImage(depObj, GetDarkThemeEnabledImage(depObj));
                    SetDisabledImage(depObj, GetDarkThemeDisabledImage(depObj));
                    SetMouseOverImage(depObj, GetDarkThemeMouseOverImage(depObj));
                    SetPressedImage(depObj, GetDarkThemePressedImage(depObj));
                }
                else
                {
                    SetEnabledImage(depObj, GetLightThemeEnabledImage(depObj));
                    SetDisabledImage(depObj, GetLightThemeDisabledImage(depObj));
                    SetMouseOverImage(depObj, GetLightThemeMouseOverImage(depObj));
                    SetPressedImage(depObj, GetLightThemePressedImage(depObj));
                }
            }
        }
    }
}
