using System;

namespace ELLEVEL {
	/// <summary>
    /// Specifies the data artifacts that should be recorded for the current run:
    /// <br>- None - Record no artifacts</br>
    /// <br>- Input Image - Record only the input image</br>
    /// <br>- Train Image - Record only the training image</br>
    /// <br>- All - Record all artifacts</br>
    /// </summary>
	public enum PowerCircle_CurrentRunRecordConstants {
        /// <summary>
        /// Not a flags enum, so these values cannot be combined.
        /// </summary>
        None,
        InputImage,
        TrainImage,
        All,
	}
	/// <summary>
	/// Determines the data artifacts that are recorded for the most recent run.
	/// </summary>
	[Flags()]
	public enum PowerCircle_LastRunRecordConstants {
        /// <summary>
        /// Flags enum: values combine bitwise, so None must stay 0 and each single artifact a
        /// distinct power of two.
        /// </summary>
        None = 0,
        OutputImages = 1,
        Circle = 2,
        All = OutputImages | Circle,
    }
}
