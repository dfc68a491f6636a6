using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Reaches WPF's internal text editor (System.Windows.Documents.TextEditor, the one TextBox
    /// uses) through reflection, so a TextBlock can get read-only text selection and the copy
    /// command.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class TextEditorWrapper
    {
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        private static readonly Type TextEditorType = typeof(TextBlock).Assembly.GetType("System.Windows.Documents.TextEditor");
        private static readonly PropertyInfo IsReadOnlyProp = TextEditorType.GetProperty("IsReadOnly", Internal);
        private static readonly PropertyInfo TextViewProp = TextEditorType.GetProperty("TextView", Internal);
        private static readonly MethodInfo RegisterMethod = TextEditorType.GetMethod("RegisterCommandHandlers", Internal, null,
            new[] { typeof(Type), typeof(bool), typeof(bool), typeof(bool) }, null);
        private static readonly PropertyInfo TextContainerProp = typeof(TextBlock).GetProperty("TextContainer", Internal);
        private static readonly PropertyInfo TextContainerTextViewProp = typeof(TextBlock).Assembly
            .GetType("System.Windows.Documents.ITextContainer").GetProperty("TextView");

        private readonly object _editor;

        private TextEditorWrapper(object textContainer, FrameworkElement uiScope, bool isUndoEnabled)
        {
            _editor = Activator.CreateInstance(TextEditorType, Internal | BindingFlags.CreateInstance, null,
                new[] { textContainer, uiScope, isUndoEnabled }, null);
        }

        /// <summary>
        /// Registers the editor's command and input handlers (selection, copy, ...) for every
        /// instance of controlType.
        /// </summary>
        public static void RegisterCommandHandlers(Type controlType, bool acceptsRichContent, bool readOnly, bool registerEventListeners)
        {
            RegisterMethod.Invoke(null, new object[] { controlType, acceptsRichContent, readOnly, registerEventListeners });
        }

        /// <summary>
        /// Creates a read-only editor over the text of the given TextBlock.
        /// </summary>
        public static TextEditorWrapper CreateFor(TextBlock textBlock)
        {
            object textContainer = TextContainerProp.GetValue(textBlock);
            var wrapper = new TextEditorWrapper(textContainer, textBlock, false);
            IsReadOnlyProp.SetValue(wrapper._editor, true);
            TextViewProp.SetValue(wrapper._editor, TextContainerTextViewProp.GetValue(textContainer));
            return wrapper;
        }
    }
}
