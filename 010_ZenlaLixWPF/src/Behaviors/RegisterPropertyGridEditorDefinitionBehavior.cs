/*
 * Fills a PropertyGrid's EditorDefinitions when the behavior is attached. The list is cleared
 * first. If IncludeDefaultDefinitions is true, the Source of each entry from the
 * BasePropertyGridEditorDefinitions resource is added, followed by each entry of
 * CustomEditorDefinitions. Entries with a null Source are skipped, and nothing happens when
 * EditorDefinitions is null.
 */
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Behaviors
{
	public class RegisterPropertyGridEditorDefinitionBehavior : BehaviorBase<PropertyGrid>
	{
		/// <summary>
		/// True by default, so the shared resource definitions are included unless the XAML turns
		/// this off.
		/// </summary>
		public static readonly DependencyProperty IncludeDefaultDefinitionsProperty =
			DependencyProperty.Register("IncludeDefaultDefinitions", typeof(bool), typeof(RegisterPropertyGridEditorDefinitionBehavior),
			new UIPropertyMetadata(true));
		public static readonly DependencyProperty CustomEditorDefinitionsProperty =
			DependencyProperty.Register("CustomEditorDefinitions", typeof(Utilities.PropertyGridEditorDefinitions), typeof(RegisterPropertyGridEditorDefinitionBehavior),
			new UIPropertyMetadata(null));

		public bool IncludeDefaultDefinitions
		{
			get { return (bool)GetValue(IncludeDefaultDefinitionsProperty); }
			set { SetValue(IncludeDefaultDefinitionsProperty, value); }
		}

		public Utilities.PropertyGridEditorDefinitions CustomEditorDefinitions
		{
			get { return (Utilities.PropertyGridEditorDefinitions)GetValue(CustomEditorDefinitionsProperty); }
			set { SetValue(CustomEditorDefinitionsProperty, value); }
		}

		protected override void OnSetup()
		{
		}

		protected override void OnCleanup()
		{
		}

		/// <summary>
		/// Registration happens here instead of in OnSetup, and both properties are read once, so
		/// changing them later does not rebuild the list.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			if (AssociatedObject is PropertyGrid grid)
			{
				RegisterEditorDefinitions(grid);
			}
		}

		private void RegisterEditorDefinitions(PropertyGrid grid)
		{
			if (grid.EditorDefinitions != null)
			{
				grid.EditorDefinitions.Clear();
				if (IncludeDefaultDefinitions)
				{
					// TryFindResource searches from the grid upward and returns null when the key
					// is missing; in that case only the custom definitions are added.
					if (grid.TryFindResource("BasePropertyGridEditorDefinitions") is Utilities.PropertyGridEditorDefinitions defined)
					{
						foreach (var definition in defined)
						{
							if (null != definition.Source)
							{
								grid.EditorDefinitions.Add(definition.Source);
							}
						}
					}
				}
				if (CustomEditorDefinitions is Utilities.PropertyGridEditorDefinitions custom)
				{
					foreach (var definition in custom)
					{
						if (null != definition.Source)
						{
							grid.EditorDefinitions.Add(definition.Source);
						}
					}
				}
			}
		}
	}
}
