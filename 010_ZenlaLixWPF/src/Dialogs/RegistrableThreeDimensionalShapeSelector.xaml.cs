namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// The selection of a registered three-dimensional shape (RegistrableThreeDimensionalShapeSelectorViewModel).
    /// </summary>
    public partial class RegistrableThreeDimensionalShapeSelector : Dialog
    {
        public RegistrableThreeDimensionalShapeSelector()
        {
            InitializeComponent();
        }
    }
}
