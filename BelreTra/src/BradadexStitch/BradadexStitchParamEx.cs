/*
 * Managed stitcher settings that BradadexStitchTool copies field by field into its native
 * parameter struct, turning the two file names into unmanaged ANSI strings.
 */
namespace BradadexStitch
{
    public class BradadexStitchParamEx
    {
		/// <summary>
		/// The tool copies these corner arrays into fixed 100-entry arrays, so each may hold at
		/// most 100 values.
		/// </summary>
		public  int[] x1;
		public  int[] y1;
		public  int[] x2;
		public  int[] y2;
		public  int num_rectandle;
		public  int num_camrea;
		public  int scale;
		public  int type_board;
		public  int img_width;
		public  int img_height;
		public  int img_single_width;
		public  int img_single_height;
		public  int img_space;
		public  int img_space_y;
		public  int middle_space;
		public  int seam_space;
		public  int seam_space_y;
		public  int x_space;
		public  int y_space;
        public  int wire_space;
        public double threshold;
        public string xml_file;
        public string bin_file;
        public float thresh;
        public float iouthresh;
         public bool use_mean;
         public bool save_label;
	}
}
