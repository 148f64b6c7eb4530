using System;
using System.Runtime.InteropServices;
namespace SRAPI_Module
{
//############################# structs ####################################
 internal struct CAMDESC
 {
  /// <summary>
  /// Field order, types and fixed sizes must match the native descriptor exactly; reordering,
  /// adding or resizing any field shifts every later offset.
  /// </summary>
  public int cam_index;        //camera index 0-n
  /// <summary>
  /// ByValTStr embeds a fixed 260-char buffer inline; longer strings are truncated and the last
  /// slot holds the terminator.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
  public string name;          //camera name
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
  public string IPAdr;			//camera address
  public ushort portnum;				//camera tcp-port number
  public int command;				//command buffer
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
  public string header;        //buffer for DIO-header
  /// <summary>
  /// IntPtr keeps pointer-sized fields correct on both 32- and 64-bit processes.
  /// </summary>
  public IntPtr pcamdata;       //image data pointer
  public int camdatasize;		//total image data size
  public int dataavailable;		//image data avaiable
  public int connectionstate;	//communication state
  public int tcp_handle;		//TCP-Handle
  public int active;			//Desc is active?
  public int alive_time;		//time since when img.data was received
  public int archiv_active;        //archiving is active?
  public IntPtr archiv_handle;          //archiv filestream
  public int acknowledge;     //camera acknowledge on
  public IntPtr lut; //Look-Up-Table
  public IntPtr usercbf; //User Callback
  /// <summary>
  /// Arrays must hold exactly 4 elements when marshaled, or marshaling fails.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
  public int[] digio_out;     //Digital output state
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
  public int[] digio_in;      //Digital input state
  public int laser_status;			//laserstatus
  public int laserlight;			//laserlight state
  public int fps;				//actual image/sec
  public int tps;				// updates/s
  public float Temp;					// Internal Temperatura of the SR
  public int running;
 };
 internal struct SRPIXEL
 {
  public int x;     //x-cord
  public int y;  //y-cord
  /// <summary>
  /// Check bit 15 before using z as a distance.
  /// </summary>
  public int z;       //z-value{mm; Bit15==1 invalid pixel}
 };
//############################### Enums ######################################
 //Enums
 public enum SmoothingPresets
 {
  /// <summary>
  /// Values run 0 to 4 in this order; reordering changes the numbers passed on.
  /// </summary>
  SMOOTH_MINIMAL,SMOOTH_LIGHT,SMOOTH_MODERATE,SMOOTH_STRONG,SMOOTH_MAXIMUM
 };
} // End Namespace
