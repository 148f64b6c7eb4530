/*
 * Describes one previewable output of a step: the step, the output's id and its current name. The
 * preview list binds to a display name built from these three values.
 */
namespace DALMELIO.Presentation.ViewModels.Preview
{
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific.Procedure;

    public class PreviewData : ViewModel
    {
        private string _outputName;

        public PreviewData(IAtom atom, string outputId, string outputName)
        {
            this.Atom = atom;
            this.OutputId = outputId;
            this.OutputName = outputName;
        }

        public string OutputName
        {
            get => this._outputName;
            set
            {
                if (this._outputName != value)
                {
                    this._outputName = value;
                    this.RaisePropertyChanged(nameof(this.OutputName));
                    // DisplayName is computed from OutputName, so it must be raised here too, or
                    // bound labels keep the old text after a rename.
                    this.RaisePropertyChanged(nameof(this.DisplayName));
                }
            }
        }

        /// <summary>
        /// For a step shown as "Blob1" and the output "Image", this gives "Blob1.Image". A null or
        /// empty output name gives just "Blob1", without the dot.
        /// </summary>
        public string DisplayName => this.Atom.DisplayName + (string.IsNullOrEmpty(this.OutputName) ? "" : ".") + this.OutputName;

        public string OutputId { get; }

        public IAtom Atom { get; }
    }
}
