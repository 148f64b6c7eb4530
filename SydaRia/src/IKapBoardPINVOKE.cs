/*
 * Declares the bridge between managed code and the native IKapBoard library. It holds a long list
 * of DllImport entry points and two nested helpers that the library calls back into.
 * SWIGExceptionHelper and SWIGStringHelper each register static delegates with the library from
 * their static constructors. Those constructors run when the static fields swigExceptionHelper and
 * swigStringHelper are initialized. When native code reports an error it calls one of the
 * exception delegates, which builds a .NET exception and parks it in SWIGPendingException, a
 * per-thread slot with a process-wide count; a caller on the same thread collects it through
 * Pending and Retrieve. The remaining externs read named int values, read and write fields of
 * native structs through HandleRef, and call board functions that take a raw IntPtr handle.
 */
namespace SydaRia {

using System;
using System.Runtime.InteropServices;

internal partial class IKapBoardPINVOKE {

  /// <summary>
  /// Maps native error reports to .NET exception types. Each of the eleven one-string delegate
  /// fields and the three two-string delegate fields wraps one SetPending handler, and the static
  /// constructor passes all fourteen to the library in two calls. The native side keeps only
  /// function pointers, so the delegates live in static fields. A delegate reclaimed by the garbage
  /// collector while native code still holds its pointer would leave that pointer pointing at
  /// nothing, and the next native error report would call into freed memory.
  /// </summary>
  protected class SWIGExceptionHelper {

    /// <summary>
    /// Shape of the callbacks for errors that carry only a message. The interop marshaller turns
    /// the native character pointer into a managed string before the handler body runs, so the
    /// handlers never see raw pointers.
    /// </summary>
    public delegate void SWIGExceptionDelegate(string message);
    /// <summary>
    /// Shape of the callbacks for argument errors. These add the name of the offending parameter as
    /// a second string, which ends up in the ParamName property of the exception built from it.
    /// </summary>
    public delegate void SWIGExceptionArgumentDelegate(string message, string paramName);

    /// <summary>
    /// Each delegate is created once, during this class's static initialization, and is never
    /// replaced. The static constructor registers these exact instances. If one of these fields
    /// were reassigned later, native code would keep calling the first instance, and that instance
    /// could then be collected because nothing would reference it any more.
    /// </summary>
    static SWIGExceptionDelegate applicationDelegate = new SWIGExceptionDelegate(SetPendingApplicationException);
    static SWIGExceptionDelegate arithmeticDelegate = new SWIGExceptionDelegate(SetPendingArithmeticException);
    static SWIGExceptionDelegate divideByZeroDelegate = new SWIGExceptionDelegate(SetPendingDivideByZeroException);
    static SWIGExceptionDelegate indexOutOfRangeDelegate = new SWIGExceptionDelegate(SetPendingIndexOutOfRangeException);
    static SWIGExceptionDelegate invalidCastDelegate = new SWIGExceptionDelegate(SetPendingInvalidCastException);
    static SWIGExceptionDelegate invalidOperationDelegate = new SWIGExceptionDelegate(SetPendingInvalidOperationException);
    static SWIGExceptionDelegate ioDelegate = new SWIGExceptionDelegate(SetPendingIOException);
    static SWIGExceptionDelegate nullReferenceDelegate = new SWIGExceptionDelegate(SetPendingNullReferenceException);
    static SWIGExceptionDelegate outOfMemoryDelegate = new SWIGExceptionDelegate(SetPendingOutOfMemoryException);
    static SWIGExceptionDelegate overflowDelegate = new SWIGExceptionDelegate(SetPendingOverflowException);
    static SWIGExceptionDelegate systemExceptionDelegate = new SWIGExceptionDelegate(SetPendingSystemException);

    /// <summary>
    /// The three argument-error delegates are kept apart from the eleven above because their
    /// signature differs. They are handed to the library by a second registration call with its own
    /// parameter list.
    /// </summary>
    static SWIGExceptionArgumentDelegate argumentDelegate = new SWIGExceptionArgumentDelegate(SetPendingArgumentException);
    static SWIGExceptionArgumentDelegate argumentNullDelegate = new SWIGExceptionArgumentDelegate(SetPendingArgumentNullException);
    static SWIGExceptionArgumentDelegate argumentOutOfRangeDelegate = new SWIGExceptionArgumentDelegate(SetPendingArgumentOutOfRangeException);

    /// <summary>
    /// Registers the eleven single-message handlers. Delegates bind by position, not by name, so
    /// the order of the parameters here must match the order of the native function's parameters
    /// exactly; swapping two of them would make native code raise, for example, an overflow as a
    /// divide-by-zero. The library name has no file extension; the runtime adds the platform's
    /// usual one when it probes, and if the library cannot be loaded the call raises
    /// DllNotFoundException.
    /// </summary>
    [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_SWIGRegisterExceptionCallbacks_IKapBoard")]
    public static extern void SWIGRegisterExceptionCallbacks_IKapBoard(
      SWIGExceptionDelegate applicationDelegate,
      SWIGExceptionDelegate arithmeticDelegate,
      SWIGExceptionDelegate divideByZeroDelegate, 
      SWIGExceptionDelegate indexOutOfRangeDelegate, 
      SWIGExceptionDelegate invalidCastDelegate,
      SWIGExceptionDelegate invalidOperationDelegate,
      SWIGExceptionDelegate ioDelegate,
      SWIGExceptionDelegate nullReferenceDelegate,
      SWIGExceptionDelegate outOfMemoryDelegate, 
      SWIGExceptionDelegate overflowDelegate, 
      SWIGExceptionDelegate systemExceptionDelegate);

    /// <summary>
    /// Registers the three argument handlers. The C# name
    /// SWIGRegisterExceptionCallbacksArgument_IKapBoard and the exported name in EntryPoint put
    /// their words in a different order. Only the EntryPoint string is resolved at run time, so
    /// renaming the method is harmless, but any edit to the string breaks the binding.
    /// </summary>
    [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_SWIGRegisterExceptionArgumentCallbacks_IKapBoard")]
    public static extern void SWIGRegisterExceptionCallbacksArgument_IKapBoard(
      SWIGExceptionArgumentDelegate argumentDelegate,
      SWIGExceptionArgumentDelegate argumentNullDelegate,
      SWIGExceptionArgumentDelegate argumentOutOfRangeDelegate);

    /// <summary>
    /// Every single-message handler takes the same two steps. First, Retrieve takes whatever
    /// exception this thread already holds, or null, and empties the slot. Then Set stores the new
    /// exception with the old one as its InnerException. Because the slot is empty by the time Set
    /// runs, Set never raises its fatal error from these handlers, and two native errors in a row
    /// on one thread are chained rather than lost.
    /// </summary>
    static void SetPendingApplicationException(string message) {
      SWIGPendingException.Set(new System.ApplicationException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// ArithmeticException is the base type of DivideByZeroException and OverflowException. A catch
    /// block for it therefore also catches the exceptions built by the divide-by-zero and overflow
    /// handlers.
    /// </summary>
    static void SetPendingArithmeticException(string message) {
      SWIGPendingException.Set(new System.ArithmeticException(message, SWIGPendingException.Retrieve()));
    }
    static void SetPendingDivideByZeroException(string message) {
      SWIGPendingException.Set(new System.DivideByZeroException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// The exception is only created and stored here, not thrown. Its stack trace stays empty until
    /// some caller on this thread takes it out of the pending slot and throws it.
    /// </summary>
    static void SetPendingIndexOutOfRangeException(string message) {
      SWIGPendingException.Set(new System.IndexOutOfRangeException(message, SWIGPendingException.Retrieve()));
    }
    static void SetPendingInvalidCastException(string message) {
      SWIGPendingException.Set(new System.InvalidCastException(message, SWIGPendingException.Retrieve()));
    }
    static void SetPendingInvalidOperationException(string message) {
      SWIGPendingException.Set(new System.InvalidOperationException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// IOException lives in System.IO, which the using directives at the top do not import, so it
    /// is written with its full namespace. An existing catch for IOException in calling code will
    /// match it like any other IOException once it is thrown.
    /// </summary>
    static void SetPendingIOException(string message) {
      SWIGPendingException.Set(new System.IO.IOException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// The NullReferenceException built here does not come from a null dereference in managed code.
    /// It is an ordinary object carrying the native message, and it acquires a stack trace only
    /// when it is eventually thrown.
    /// </summary>
    static void SetPendingNullReferenceException(string message) {
      SWIGPendingException.Set(new System.NullReferenceException(message, SWIGPendingException.Retrieve()));
    }
    static void SetPendingOutOfMemoryException(string message) {
      SWIGPendingException.Set(new System.OutOfMemoryException(message, SWIGPendingException.Retrieve()));
    }
    static void SetPendingOverflowException(string message) {
      SWIGPendingException.Set(new System.OverflowException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// SystemException is the common base of the runtime exception types in the handlers above. A
    /// native error reported through this delegate therefore surfaces with the least specific type
    /// of the eleven, and only a catch for SystemException or Exception will see it.
    /// </summary>
    static void SetPendingSystemException(string message) {
      SWIGPendingException.Set(new System.SystemException(message, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// ArgumentException has a constructor that takes a message, a parameter name and an inner
    /// exception, so the earlier pending exception is chained in the usual way here. Note that the
    /// message comes first and the parameter name second, which is the reverse of the argument
    /// order used by the two handlers below.
    /// </summary>
    static void SetPendingArgumentException(string message, string paramName) {
      SWIGPendingException.Set(new System.ArgumentException(message, paramName, SWIGPendingException.Retrieve()));
    }
    /// <summary>
    /// ArgumentNullException has no constructor that takes a parameter name, a message and an inner
    /// exception together. The earlier exception's text is therefore appended to the message, and
    /// the earlier exception object itself is dropped. For example, the message "buffer is null"
    /// with a pending exception whose Message is "read failed" becomes "buffer is null Inner
    /// Exception: read failed". With nothing pending the message passes through unchanged.
    /// </summary>
    static void SetPendingArgumentNullException(string message, string paramName) {
      Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      // The constructor takes paramName before message, so the two strings are passed here in the
      // opposite order from the handler's own parameters.
      SWIGPendingException.Set(new System.ArgumentNullException(paramName, message));
    }
    /// <summary>
    /// Same folding as the handler above, this time for ArgumentOutOfRangeException, which also
    /// lacks a constructor taking a parameter name, a message and an inner exception. The exception
    /// is built with the parameter name first, so ParamName is set and the combined text becomes
    /// the message.
    /// </summary>
    static void SetPendingArgumentOutOfRangeException(string message, string paramName) {
      Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      SWIGPendingException.Set(new System.ArgumentOutOfRangeException(paramName, message));
    }

    /// <summary>
    /// Stores an already-built exception as it is, with no wrapping. Unlike the handlers above,
    /// this method does not call Retrieve first. If this thread already holds an exception, Set
    /// throws its fatal error instead of chaining the two.
    /// </summary>
    static void SetPendingSWIGException( Exception e ) {
      SWIGPendingException.Set( e );
    }

    /// <summary>
    /// Wraps the given exception as the inner exception of a new ArgumentException, with the
    /// message and parameter name supplied. Like the method above it skips Retrieve, so it needs
    /// this thread's slot to be empty or Set will throw.
    /// </summary>
    static void SetPendingSWIGArgumentException( Exception e, string message, string paramName ) {
      SWIGPendingException.Set( new System.ArgumentException( message, paramName, e ) );
    }

    /// <summary>
    /// Runs once, before the first instance is created or any static member is used. Both
    /// registrations happen here, single-message handlers first. If the library or either entry
    /// point cannot be found, the exception surfaces wrapped in a TypeInitializationException, and
    /// this type stays unusable for the rest of the process.
    /// </summary>
    static SWIGExceptionHelper() {
      SWIGRegisterExceptionCallbacks_IKapBoard(
        applicationDelegate,
        arithmeticDelegate,
        divideByZeroDelegate, 
        indexOutOfRangeDelegate,
        invalidCastDelegate,
        invalidOperationDelegate,
        ioDelegate,
        nullReferenceDelegate, 
        outOfMemoryDelegate,
        overflowDelegate, 
        systemExceptionDelegate
      );

      // The argument handlers are registered second. Both calls must succeed for the constructor
      // to complete; if only the first one did, the single-message callbacks would already be
      // registered while the type itself is marked as failed.
      SWIGRegisterExceptionCallbacksArgument_IKapBoard(
        argumentDelegate,
        argumentNullDelegate,
        argumentOutOfRangeDelegate
      );
    }
  }
  /// <summary>
  /// Creating an instance forces the static constructor above to run, and that is the whole purpose
  /// of this field, since the instance carries no state. The initializer runs together with the
  /// class's other static field initializers, so the callbacks are registered at that point rather
  /// than at a chosen later call.
  /// </summary>
  protected static SWIGExceptionHelper swigExceptionHelper = new SWIGExceptionHelper();

  /// <summary>
  /// Holds at most one exception per thread that native code has reported but managed code has not
  /// yet thrown. The slot is thread-local. The count is shared by all threads and lets Pending and
  /// Retrieve skip reading the slot when no thread holds anything.
  /// </summary>
  public class SWIGPendingException {
    /// <summary>
    /// ThreadStatic gives each thread its own copy of this field. The null initializer runs only on
    /// the thread that initializes the class, but null is also the default that every other thread
    /// sees, so the slot starts empty on all threads.
    /// </summary>
    [ThreadStatic]
    private static Exception pendingException = null;
    /// <summary>
    /// Number of threads whose slot is currently filled, across the whole process. Set adds one
    /// after filling a slot, and Retrieve subtracts one after emptying a slot, each under the same
    /// lock. For example, if threads A and B each store an exception the count is 2; after A
    /// retrieves its exception the count is 1, while B's slot still holds its own.
    /// </summary>
    private static int numExceptionsPending = 0;

    /// <summary>
    /// True only when the calling thread holds an exception. The shared count is checked first as a
    /// quick test, but a positive count alone is not enough because the exception may belong to
    /// another thread. For example, with the count at 1 because of thread A, Pending on thread B
    /// sees the count, finds B's own slot null and returns false.
    /// </summary>
    public static bool Pending {
      get {
        bool pending = false;
        if (numExceptionsPending > 0)
          if (pendingException != null)
            pending = true;
        return pending;
      } 
    } 

    /// <summary>
    /// Stores e as this thread's pending exception. If the slot is already full, the earlier
    /// exception would otherwise be overwritten and lost, so Set throws instead: the new
    /// exception's message contains the earlier exception's text, and e becomes its inner
    /// exception. The throw happens before any assignment, so in that case neither the slot nor the
    /// count changes.
    /// </summary>
    public static void Set(Exception e) {
      if (pendingException != null)
        throw new Exception("FATAL: An earlier pending exception from unmanaged code was missed and thus not thrown (" + pendingException.ToString() + ")", e);
      // The slot is written before the count is raised. The lock covers only the increment,
      // because the count is shared by all threads while the slot belongs to this thread alone.
      pendingException = e;
      lock(typeof(IKapBoardPINVOKE)) {
        numExceptionsPending++;
      }
    }

    /// <summary>
    /// Hands over this thread's pending exception and empties the slot, so a second call in a row
    /// returns null. The count is read without taking the lock; when it is zero no thread holds
    /// anything, and the method returns null without reading the slot at all.
    /// </summary>
    public static Exception Retrieve() {
      Exception e = null;
      if (numExceptionsPending > 0) {
        if (pendingException != null) {
          e = pendingException;
          // Emptying the slot is what allows the next Set on this thread to succeed. The
          // SetPending handlers depend on this when they chain an earlier exception as the inner
          // exception of a new one.
          pendingException = null;
          lock(typeof(IKapBoardPINVOKE)) {
            numExceptionsPending--;
          }
        }
      }
      // Returns null when nothing is pending. The SetPending handlers pass that null straight to
      // the exception constructors, which accept a null inner exception and leave InnerException
      // unset.
      return e;
    }
  }


  /// <summary>
  /// Registers a callback that the library uses to turn a native string into a managed one.
  /// CreateString returns its argument unchanged: the interop marshaller does the conversion as the
  /// argument comes in and again as the return value goes back. The delegate is kept in a static
  /// field for the same lifetime reason as the exception delegates.
  /// </summary>
  protected class SWIGStringHelper {

    public delegate string SWIGStringDelegate(string message);
    static SWIGStringDelegate stringDelegate = new SWIGStringDelegate(CreateString);

    [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_SWIGRegisterStringCallback_IKapBoard")]
    public static extern void SWIGRegisterStringCallback_IKapBoard(SWIGStringDelegate stringDelegate);

    /// <summary>
    /// The work happens in marshalling, not in this body. By the time the method runs, cString is
    /// already a managed string, and a native null pointer arrives here as null and is returned as
    /// null.
    /// </summary>
    static string CreateString(string cString) {
      return cString;
    }

    /// <summary>
    /// Registers the single string callback once. If the library or the entry point cannot be
    /// found, the failure surfaces as a TypeInitializationException, just as it does for the
    /// exception helper.
    /// </summary>
    static SWIGStringHelper() {
      SWIGRegisterStringCallback_IKapBoard(stringDelegate);
    }
  }
  /// <summary>
  /// Like swigExceptionHelper, this instance exists only to make the static constructor, and with
  /// it the callback registration, run during this class's static initialization.
  /// </summary>
  protected static SWIGStringHelper swigStringHelper = new SWIGStringHelper();


  /// <summary>
  /// From here up to IKStatus_Prm_Write_Only_get, each method takes no arguments and returns one
  /// int from the native export named in its EntryPoint. Every call crosses into native code, and
  /// nothing in this class caches the result. Each export is resolved the first time its own method
  /// is called, so a missing export raises EntryPointNotFoundException on that call only, and the
  /// other methods keep working.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_WIDTH_get")]
  public static extern int IKP_IMAGE_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_HEIGHT_get")]
  public static extern int IKP_IMAGE_HEIGHT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_get")]
  public static extern int IKP_DATA_FORMAT_get();

  /// <summary>
  /// The C# method name is not used for binding; only the EntryPoint string is. The two are kept
  /// identical after the common prefix, which makes it easy to check visually which export a method
  /// reaches.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_BIT_get")]
  public static extern int IKP_BOARD_BIT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TIME_OUT_get")]
  public static extern int IKP_TIME_OUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SCAN_TYPE_get")]
  public static extern int IKP_SCAN_TYPE_get();

  /// <summary>
  /// int is 32 bits on every platform, so each of these getters returns exactly 32 bits whatever
  /// the process architecture. A native export of a different width would not be converted
  /// automatically.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_VERSION_get")]
  public static extern int IKP_FPGA_VERSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTERNEL_BUFFER_SIZE_get")]
  public static extern int IKP_INTERNEL_BUFFER_SIZE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_SIZE_get")]
  public static extern int IKP_FRAME_SIZE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_get")]
  public static extern int IKP_IMAGE_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_COUNT_get")]
  public static extern int IKP_FRAME_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TRANSFER_MODE_get")]
  public static extern int IKP_FRAME_TRANSFER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_AUTO_CLEAR_get")]
  public static extern int IKP_FRAME_AUTO_CLEAR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GRAB_MODE_get")]
  public static extern int IKP_GRAB_MODE_get();

  /// <summary>
  /// LOW and HIGH values are read by two separate getters, each returning its own 32-bit int.
  /// Nothing in this class joins two such values into one number.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TIME_STAMP_LOW_get")]
  public static extern int IKP_FRAME_TIME_STAMP_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TIME_STAMP_HIGH_get")]
  public static extern int IKP_FRAME_TIME_STAMP_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BLOCK_TIME_STAMP_LOW_get")]
  public static extern int IKP_BLOCK_TIME_STAMP_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BLOCK_TIME_STAMP_HIGH_get")]
  public static extern int IKP_BLOCK_TIME_STAMP_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TAP_NUMBER_get")]
  public static extern int IKP_TAP_NUMBER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TAP_ARRANGEMENT_get")]
  public static extern int IKP_TAP_ARRANGEMENT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_get")]
  public static extern int IKP_BAYER_PATTERN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PIXEL_CLOCK_get")]
  public static extern int IKP_PIXEL_CLOCK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_VALID_ENABLE_get")]
  public static extern int IKP_DATA_VALID_ENABLE_get();

  /// <summary>
  /// Four separate exports, one getter each. In managed code the CC1 to CC4 getters share nothing,
  /// so adding a fifth would need its own method and its own EntryPoint string.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC1_SOURCE_get")]
  public static extern int IKP_CC1_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC2_SOURCE_get")]
  public static extern int IKP_CC2_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC3_SOURCE_get")]
  public static extern int IKP_CC3_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC4_SOURCE_get")]
  public static extern int IKP_CC4_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_MODE_get")]
  public static extern int IKP_BOARD_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_get();

  /// <summary>
  /// Settings for input 1 and input 2 are declared as parallel sets of getters. Each pair consists
  /// of two independent externs, and changing one export name leaves its partner untouched.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_SAMPLE_MODE_get")]
  public static extern int IKP_GENERAL_INPUT1_SAMPLE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_PROTECT_MODE_get")]
  public static extern int IKP_GENERAL_INPUT1_PROTECT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_MINIMUM_INTERVAL_get")]
  public static extern int IKP_GENERAL_INPUT1_MINIMUM_INTERVAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_SAMPLE_MODE_get")]
  public static extern int IKP_GENERAL_INPUT2_SAMPLE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_PROTECT_MODE_get")]
  public static extern int IKP_GENERAL_INPUT2_PROTECT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_MINIMUM_INTERVAL_get")]
  public static extern int IKP_GENERAL_INPUT2_MINIMUM_INTERVAL_get();

  /// <summary>
  /// The SHAFT_ENCODER1 getters here and further down are scattered among the others rather than
  /// grouped. Searching for the name is the reliable way to find them all.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_PULSE_DROP_get")]
  public static extern int IKP_SHAFT_ENCODER1_PULSE_DROP_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_PROTECT_MODE_get")]
  public static extern int IKP_SHAFT_ENCODER1_PROTECT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL_get")]
  public static extern int IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_FREQUENCY_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_FREQUENCY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT1_SOURCE_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT1_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT2_SOURCE_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT2_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT1_SOURCE_get")]
  public static extern int IKP_GENERAL_OUTPUT1_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT2_SOURCE_get")]
  public static extern int IKP_GENERAL_OUTPUT2_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_get")]
  public static extern int IKP_INTEGRATION_METHOD_get();

  /// <summary>
  /// PARAM1 to PARAM4 are four distinct exports. The digit in each name only tells them apart; it
  /// says nothing about the value that comes back.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_PARAM1_get")]
  public static extern int IKP_INTEGRATION_PARAM1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_PARAM2_get")]
  public static extern int IKP_INTEGRATION_PARAM2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_PARAM3_get")]
  public static extern int IKP_INTEGRATION_PARAM3_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_PARAM4_get")]
  public static extern int IKP_INTEGRATION_PARAM4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_POLARITY1_get")]
  public static extern int IKP_INTEGRATION_POLARITY1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_POLARITY2_get")]
  public static extern int IKP_INTEGRATION_POLARITY2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_METHOD_get")]
  public static extern int IKP_STROBE_METHOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_PARAM1_get")]
  public static extern int IKP_STROBE_PARAM1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_PARAM2_get")]
  public static extern int IKP_STROBE_PARAM2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_PARAM3_get")]
  public static extern int IKP_STROBE_PARAM3_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_PARAM4_get")]
  public static extern int IKP_STROBE_PARAM4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_POLARITY_get")]
  public static extern int IKP_STROBE_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT1_POLARITY_get")]
  public static extern int IKP_GENERAL_OUTPUT1_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT1_DELAY_get")]
  public static extern int IKP_GENERAL_OUTPUT1_DELAY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT2_POLARITY_get")]
  public static extern int IKP_GENERAL_OUTPUT2_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT2_DELAY_get")]
  public static extern int IKP_GENERAL_OUTPUT2_DELAY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_TRIGGER_MODE_get")]
  public static extern int IKP_GENERAL_INPUT1_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_TRIGGER_MODE_get")]
  public static extern int IKP_GENERAL_INPUT2_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC1_TRIGGER_MODE_get")]
  public static extern int IKP_BOARD_SYNC1_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC2_TRIGGER_MODE_get")]
  public static extern int IKP_BOARD_SYNC2_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_CHANNEL_get")]
  public static extern int IKP_SHAFT_ENCODER1_CHANNEL_get();

  /// <summary>
  /// The mixed case in MULTIPlY appears in both the method name and the EntryPoint. Entry-point
  /// lookup is case-sensitive, so the string must keep exactly this casing to bind.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_get")]
  public static extern int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCB_VERSION_get")]
  public static extern int IKP_PCB_VERSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_LVAL_FILTER_get")]
  public static extern int IKP_LVAL_FILTER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TRANSFER_PERIOD_get")]
  public static extern int IKP_FRAME_TRANSFER_PERIOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_LINE_TRANSFER_PERIOD_get")]
  public static extern int IKP_LINE_TRANSFER_PERIOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_get")]
  public static extern int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_OFFSET_X_get")]
  public static extern int IKP_IMAGE_OFFSET_X_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_POLARITY_get")]
  public static extern int IKP_GENERAL_INPUT1_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT1_MIN_WIDTH_get")]
  public static extern int IKP_GENERAL_INPUT1_MIN_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_POLARITY_get")]
  public static extern int IKP_GENERAL_INPUT2_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT2_MIN_WIDTH_get")]
  public static extern int IKP_GENERAL_INPUT2_MIN_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CAMERA_PIXEL_CLOCK_get")]
  public static extern int IKP_CAMERA_PIXEL_CLOCK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_WIDTH_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_PERIOD_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_PERIOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_COUNT_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_START_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_START_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_DELAY_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_DELAY_get();

  /// <summary>
  /// The EntryPoint string must match the exported symbol character for character, spelling
  /// included. A correction made only in the C# name would be harmless, but one made only in the
  /// string would stop the method from binding.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SFOTWARE_TRIGGER_POLARITY_get")]
  public static extern int IKP_SFOTWARE_TRIGGER_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GRAB_STATUS_get")]
  public static extern int IKP_GRAB_STATUS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CHECK_FRAME_VALID_SIGNAL_get")]
  public static extern int IKP_CHECK_FRAME_VALID_SIGNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PIXEL_CLOCK_POLLING_TIME_get")]
  public static extern int IKP_PIXEL_CLOCK_POLLING_TIME_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_SYNC_MODE_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_SYNC_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_ROI_X_get")]
  public static extern int IKP_IMAGE_ROI_X_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_MIN_WIDTH_get")]
  public static extern int IKP_SHAFT_ENCODER1_MIN_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_VALID_DIRECTION_get")]
  public static extern int IKP_SHAFT_ENCODER1_VALID_DIRECTION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_get")]
  public static extern int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_get();

  /// <summary>
  /// The return type is int even though the name mentions 64. Each of these two getters is a
  /// separate 32-bit read, like every other getter in this block.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_SIZE_64_LOW_get")]
  public static extern int IKP_FRAME_SIZE_64_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_SIZE_64_HIGH_get")]
  public static extern int IKP_FRAME_SIZE_64_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT_get")]
  public static extern int IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_get")]
  public static extern int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CURRENT_BUFFER_INDEX_get")]
  public static extern int IKP_CURRENT_BUFFER_INDEX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_WATCHDOG_TIMEOUT_get")]
  public static extern int IKP_WATCHDOG_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_WATCHDOG_START_get")]
  public static extern int IKP_WATCHDOG_START_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_WATCHDOG_STOP_get")]
  public static extern int IKP_WATCHDOG_STOP_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_WATCHDOG_RESET_get")]
  public static extern int IKP_WATCHDOG_RESET_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_WATCHDOG_OUTPUT_TIME_get")]
  public static extern int IKP_WATCHDOG_OUTPUT_TIME_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_MULTIPLE_LIGHT_COUNT_get")]
  public static extern int IKP_MULTIPLE_LIGHT_COUNT_get();

  /// <summary>
  /// This name has a matching set of THUMBNAIL_SIZE_FACTOR getters with numeric suffixes further
  /// down. The two sets are unrelated at the managed level; each is a separate export read
  /// independently.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_RGBD_EXTENDED_MODE_get")]
  public static extern int IKP_RGBD_EXTENDED_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC1_DEBOUNCE_get")]
  public static extern int IKP_BOARD_SYNC1_DEBOUNCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC2_DEBOUNCE_get")]
  public static extern int IKP_BOARD_SYNC2_DEBOUNCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CHUNK_COUNT_MINIMUM_get")]
  public static extern int IKP_CHUNK_COUNT_MINIMUM_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_OVERLAPPED_HEIGHT_get")]
  public static extern int IKP_OVERLAPPED_HEIGHT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_ACTIVE_AUTO_BLANK_get")]
  public static extern int IKP_FRAME_ACTIVE_AUTO_BLANK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY_get")]
  public static extern int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_HEIGHT_2ND_get")]
  public static extern int IKP_IMAGE_HEIGHT_2ND_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_PIXEL_FORMAT_PFNC_get")]
  public static extern int IKP_IMAGE_PIXEL_FORMAT_PFNC_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GRAB_THREAD_AFFINITY_get")]
  public static extern int IKP_GRAB_THREAD_AFFINITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_MESSAGE_THREAD_AFFINITY_get")]
  public static extern int IKP_MESSAGE_THREAD_AFFINITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_ORIGIN_IMAGE_WIDTH_get")]
  public static extern int IKP_ORIGIN_IMAGE_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_ROI_ENABLE_get")]
  public static extern int IKP_ROI_ENABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_MULTI_FRAME_FUSION_COUNT_get")]
  public static extern int IKP_MULTI_FRAME_FUSION_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DDR_EMPTY_BUFFER_SIZE_get")]
  public static extern int IKP_DDR_EMPTY_BUFFER_SIZE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_ENABLE_GPU_DIRECT_FOR_VIDEO_get")]
  public static extern int IKP_ENABLE_GPU_DIRECT_FOR_VIDEO_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_MULTIPLE_LIGHT_OUTPUT_MODE_get")]
  public static extern int IKP_MULTIPLE_LIGHT_OUTPUT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_OVERLAPPED_HEIGHT_MODE_get")]
  public static extern int IKP_OVERLAPPED_HEIGHT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_CONCATENATION_COUNT_get")]
  public static extern int IKP_FRAME_CONCATENATION_COUNT_get();

  /// <summary>
  /// FPGA_SERIAL_NUMBER has a separate _HIGH getter further down. Like the other split names, the
  /// two parts are read by two calls, and nothing here joins them.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_SERIAL_NUMBER_get")]
  public static extern int IKP_FPGA_SERIAL_NUMBER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_LINK_STATE_get")]
  public static extern int IKP_PCIE_LINK_STATE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_SPEED_MISS_REQUIREMENT_get")]
  public static extern int IKP_PCIE_SPEED_MISS_REQUIREMENT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCI_CONFIGURATION_get")]
  public static extern int IKP_PCI_CONFIGURATION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES_get();

  /// <summary>
  /// The EVENT_INPUT_..._COUNT getters come in a group of eight. Another group of eight with the
  /// same stems but no _COUNT suffix appears further down, and each of the sixteen methods binds to
  /// its own export.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTERNAL_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_INTERNAL_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_GENERAL_1_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_GENERAL_1_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_GENERAL_2_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_GENERAL_2_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT_get")]
  public static extern int IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_RCV_MORE_DATA_IN_TRIGGER_MODE_get")]
  public static extern int IKP_RCV_MORE_DATA_IN_TRIGGER_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DISABLE_IO_EVENT_get")]
  public static extern int IKP_DISABLE_IO_EVENT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PUBLIC_VERSION_SUPPORT_get")]
  public static extern int IKP_PUBLIC_VERSION_SUPPORT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT_get")]
  public static extern int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE_get")]
  public static extern int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH_get")]
  public static extern int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_VALID_COLUMN_get")]
  public static extern int IKP_CL_VALID_COLUMN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_SIGNAL_ENHANCE_MODE_get")]
  public static extern int IKP_CL_SIGNAL_ENHANCE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_LONG_DISTANCE_TRANSMISSION_get")]
  public static extern int IKP_CL_LONG_DISTANCE_TRANSMISSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_SERIAL_NUMBER_HIGH_get")]
  public static extern int IKP_FPGA_SERIAL_NUMBER_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_LONG_CABLE_WORKING_MODE_get")]
  public static extern int IKP_CL_LONG_CABLE_WORKING_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_GPIO_ENABLE_get")]
  public static extern int IKP_CL_GPIO_ENABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_CLOCK_DELAY_X_get")]
  public static extern int IKP_CL_CLOCK_DELAY_X_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_CLOCK_DELAY_Y_get")]
  public static extern int IKP_CL_CLOCK_DELAY_Y_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_CLOCK_DELAY_Z_get")]
  public static extern int IKP_CL_CLOCK_DELAY_Z_get();

  /// <summary>
  /// The CXP getters start here and run, mixed with a few others, up to the GVB block. The prefix
  /// is part of the export name, so it must stay in the EntryPoint string.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TEST_IMAGE_get")]
  public static extern int IKP_CXP_TEST_IMAGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_SELECTOR_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_SELECTOR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_LAST_FRAME_INDEX_get")]
  public static extern int IKP_LAST_FRAME_INDEX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_VOLTAGE_SUPPLY_STATUS_get")]
  public static extern int IKP_CXP_VOLTAGE_SUPPLY_STATUS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_POWER_SWITCH_get")]
  public static extern int IKP_CXP_POWER_SWITCH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_POWER_STATUS_get")]
  public static extern int IKP_CXP_POWER_STATUS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SENSE_CURRENT_get")]
  public static extern int IKP_CXP_SENSE_CURRENT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BUS_VOLTAGE_get")]
  public static extern int IKP_CXP_BUS_VOLTAGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_RESET_OCP_get")]
  public static extern int IKP_CXP_RESET_OCP_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SENSE_VOLTAGE_HIGH_get")]
  public static extern int IKP_CXP_SENSE_VOLTAGE_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SENSE_VOLTAGE_LOW_get")]
  public static extern int IKP_CXP_SENSE_VOLTAGE_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SUPPLY_VOLTAGE_LOW_get")]
  public static extern int IKP_CXP_SUPPLY_VOLTAGE_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SUPPLY_CURRENT_LOW_get")]
  public static extern int IKP_CXP_SUPPLY_CURRENT_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FPGA_FRAME_TIMEOUT_get")]
  public static extern int IKP_CXP_FPGA_FRAME_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE_get")]
  public static extern int IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CRC_ERROR_COUNT_get")]
  public static extern int IKP_CXP_CRC_ERROR_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_PoCXP_CHANNEL_get")]
  public static extern int IKP_CXP_PoCXP_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_PoCXP_LOCKED_VOLTAGE_get")]
  public static extern int IKP_CXP_PoCXP_LOCKED_VOLTAGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_DEBOUNCE_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_DEBOUNCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_MODE_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_MAX_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_RESET_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_RESET_get();

  /// <summary>
  /// Two tick-count getters sit next to each other, one with the CXP prefix and one without. They
  /// bind to two different exports, and mixing them up returns a different native value with no
  /// error.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_TICK_COUNT_get")]
  public static extern int IKP_SHAFT_ENCODER_TICK_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_COUNT_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_MAX_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_RESET_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_RESET_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT1_THRESHOLD_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT1_THRESHOLD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT2_THRESHOLD_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT2_THRESHOLD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_get();

  /// <summary>
  /// GVB getters mirror some of the CXP ones, for example the firmware-type and temperature pairs.
  /// They are nonetheless separate exports, and changing one pair member does not affect the other.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_FIRMWARE_TYPE_get")]
  public static extern int IKP_GVB_FIRMWARE_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TEMPERATURE_get")]
  public static extern int IKP_CXP_TEMPERATURE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_TEMPERATURE_get")]
  public static extern int IKP_GVB_TEMPERATURE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT_THRESHOLD_get")]
  public static extern int IKP_CXP_GENERAL_INPUT_THRESHOLD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT1_TYPE_get")]
  public static extern int IKP_CXP_GENERAL_INPUT1_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT2_TYPE_get")]
  public static extern int IKP_CXP_GENERAL_INPUT2_TYPE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRANSFER_CHANNEL_SELECTOR_get")]
  public static extern int IKP_CXP_TRANSFER_CHANNEL_SELECTOR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CHANNEL_LOST_COUNT_get")]
  public static extern int IKP_CXP_CHANNEL_LOST_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CHANNEL_ERROR_COUNT_get")]
  public static extern int IKP_CXP_CHANNEL_ERROR_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TRIGGER_FRAME_ACTIVE_MODE_get")]
  public static extern int IKP_TRIGGER_FRAME_ACTIVE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_ENABLE_get")]
  public static extern int IKP_JPEG_COMPRESS_ENABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_QUALITY_get")]
  public static extern int IKP_JPEG_COMPRESS_QUALITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FRAME_BURST_COUNT_get")]
  public static extern int IKP_CXP_FRAME_BURST_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FRAME_BURST_PERIOD_get")]
  public static extern int IKP_CXP_FRAME_BURST_PERIOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CHANNEL_CRC_ERROR_COUNT_get")]
  public static extern int IKP_CXP_CHANNEL_CRC_ERROR_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_EDGE_MODE_get")]
  public static extern int IKP_CXP_TRIG_EDGE_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_DATA_PACKED_TRANSFER_get")]
  public static extern int IKP_CXP_DATA_PACKED_TRANSFER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_LEVEL_get")]
  public static extern int IKP_CXP_TRIG_LEVEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC1_POLARITY_get")]
  public static extern int IKP_CXP_BOARD_SYNC1_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC2_POLARITY_get")]
  public static extern int IKP_CXP_BOARD_SYNC2_POLARITY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC1_RISE_COUNT_get")]
  public static extern int IKP_CXP_BOARD_SYNC1_RISE_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC1_FALL_COUNT_get")]
  public static extern int IKP_CXP_BOARD_SYNC1_FALL_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC2_RISE_COUNT_get")]
  public static extern int IKP_CXP_BOARD_SYNC2_RISE_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_BOARD_SYNC2_FALL_COUNT_get")]
  public static extern int IKP_CXP_BOARD_SYNC2_FALL_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_get")]
  public static extern int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL_get")]
  public static extern int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE_get")]
  public static extern int IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DEVICE_SLOT_INDEX_get")]
  public static extern int IKP_DEVICE_SLOT_INDEX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_RESEND_MAX_TIMES_get")]
  public static extern int IKP_CXP_TRIGGER_RESEND_MAX_TIMES_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_TIMEOUT_get")]
  public static extern int IKP_CXP_TRIGGER_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT_get")]
  public static extern int IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_ENABLE_COMPRESSION_TRANSFER_get")]
  public static extern int IKP_GVB_ENABLE_COMPRESSION_TRANSFER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_ENABLE_PACKET_RESEND_get")]
  public static extern int IKP_GVB_ENABLE_PACKET_RESEND_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES_get")]
  public static extern int IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_PACKET_RESEND_OFFSET_get")]
  public static extern int IKP_GVB_PACKET_RESEND_OFFSET_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_PACKET_RESEND_TIMEOUT_get")]
  public static extern int IKP_GVB_PACKET_RESEND_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT_get")]
  public static extern int IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_PACKET_LOST_EVENT_COUNT_get")]
  public static extern int IKP_GVB_PACKET_LOST_EVENT_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT_get")]
  public static extern int IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_PACKET_GAP_TIMEOUT_get")]
  public static extern int IKP_GVB_PACKET_GAP_TIMEOUT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GVB_MAC_ADDRESS_get")]
  public static extern int IKP_GVB_MAC_ADDRESS_get();

  /// <summary>
  /// Getters from here on have value-style suffixes such as _VAL_, _ON, _OFF, _MIN and _MAX. Their
  /// numbers exist only in the native library and are never written in this code. Code that
  /// compares against them has to read them through these calls, which also keeps it in step if the
  /// library's numbers differ.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_VAL_8Bit_get")]
  public static extern int IKP_DATA_FORMAT_VAL_8Bit_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_VAL_10Bit_get")]
  public static extern int IKP_DATA_FORMAT_VAL_10Bit_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_VAL_12Bit_get")]
  public static extern int IKP_DATA_FORMAT_VAL_12Bit_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_VAL_14Bit_get")]
  public static extern int IKP_DATA_FORMAT_VAL_14Bit_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DATA_FORMAT_VAL_16Bit_get")]
  public static extern int IKP_DATA_FORMAT_VAL_16Bit_get();

  /// <summary>
  /// Each image-type getter reads its own export. Any equality or ordering between the returned
  /// numbers is decided by the library, not by anything in this code.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_MONOCHROME_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_MONOCHROME_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_COLORFUL_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_COLORFUL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_RGB_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_RGB_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_RGBC_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_RGBC_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_BGR_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_BGR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_BGRC_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_BGRC_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_YUV422_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_YUV422_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_IMAGE_TYPE_VAL_YUV422_YUYV_get")]
  public static extern int IKP_IMAGE_TYPE_VAL_YUV422_YUYV_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SCAN_TYPE_VAL_LINEAR_get")]
  public static extern int IKP_SCAN_TYPE_VAL_LINEAR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SCAN_TYPE_VAL_AREA_get")]
  public static extern int IKP_SCAN_TYPE_VAL_AREA_get();

  /// <summary>
  /// The grab and frame-transfer getters below return ints. IKapStartGrab further down takes an int
  /// as its second argument, so a value read here can be passed there without a cast.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GRAB_BLOCK_get")]
  public static extern int IKP_GRAB_BLOCK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GRAB_NON_BLOCK_get")]
  public static extern int IKP_GRAB_NON_BLOCK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TRANSFER_SYNCHRONOUS_get")]
  public static extern int IKP_FRAME_TRANSFER_SYNCHRONOUS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TRANSFER_ASYNCHRONOUS_get")]
  public static extern int IKP_FRAME_TRANSFER_ASYNCHRONOUS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT_get")]
  public static extern int IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_AUTO_CLEAR_VAL_DISABLE_get")]
  public static extern int IKP_FRAME_AUTO_CLEAR_VAL_DISABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FRAME_AUTO_CLEAR_VAL_ENABLE_get")]
  public static extern int IKP_FRAME_AUTO_CLEAR_VAL_ENABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_VAL_NULL_get")]
  public static extern int IKP_BAYER_PATTERN_VAL_NULL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_VAL_BGGR_get")]
  public static extern int IKP_BAYER_PATTERN_VAL_BGGR_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_VAL_RGGB_get")]
  public static extern int IKP_BAYER_PATTERN_VAL_RGGB_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_VAL_GBRG_get")]
  public static extern int IKP_BAYER_PATTERN_VAL_GBRG_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BAYER_PATTERN_VAL_GRBG_get")]
  public static extern int IKP_BAYER_PATTERN_VAL_GRBG_get();

  /// <summary>
  /// The CC_SOURCE_VAL getters have no CC number in their names, unlike CC1_SOURCE to CC4_SOURCE
  /// above. The same set of value getters is therefore not tied to any one of the four sources.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_NOT_USE_get")]
  public static extern int IKP_CC_SOURCE_VAL_NOT_USE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1_get")]
  public static extern int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2_get")]
  public static extern int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_LOW_get")]
  public static extern int IKP_CC_SOURCE_VAL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_HIGH_get")]
  public static extern int IKP_CC_SOURCE_VAL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_SOFTWARE_get")]
  public static extern int IKP_CC_SOURCE_VAL_SOFTWARE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_CC_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_CC_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_CC_SOURCE_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_CC_SOURCE_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_STROBE_get")]
  public static extern int IKP_CC_SOURCE_VAL_STROBE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A_get")]
  public static extern int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B_get")]
  public static extern int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B_get();

  /// <summary>
  /// Three trigger-mode values are declared here. A comparison against a value read elsewhere only
  /// makes sense with the number read through one of these getters at run time, since none is
  /// written out in this code.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_MODE_VAL_INNER_get")]
  public static extern int IKP_BOARD_TRIGGER_MODE_VAL_INNER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_MODE_VAL_OUTTER_get")]
  public static extern int IKP_BOARD_TRIGGER_MODE_VAL_OUTTER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID_get")]
  public static extern int IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2_get")]
  public static extern int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2_get();

  /// <summary>
  /// Sample, protect and polarity values for the general inputs are separate groups below. Each
  /// group comes from different exports, so two values that share a suffix, such as the LOW in
  /// ACTIVE_LOW and in POLARITY_VAL_LOW, may differ.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH_get")]
  public static extern int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW_get")]
  public static extern int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE_get")]
  public static extern int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE_get")]
  public static extern int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE_get")]
  public static extern int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE_get")]
  public static extern int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE_get")]
  public static extern int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE_get")]
  public static extern int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE_get")]
  public static extern int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE_get")]
  public static extern int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE_get();

  /// <summary>
  /// The trigger-source value getters for integration, strobe, board sync output and general output
  /// share suffixes like GENERAL_INPUT1 and BOARD_SYNC1. Each group nevertheless reads its own
  /// exports, so a value from one group should not be assumed equal to the same-named value in
  /// another.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER_get")]
  public static extern int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END_get")]
  public static extern int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE_get();

  /// <summary>
  /// This name carries VAL twice. It binds only because the EntryPoint string carries the same
  /// text, so any edit has to be made to both or to neither.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2_get")]
  public static extern int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE_get")]
  public static extern int IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE_get")]
  public static extern int IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE_get();

  /// <summary>
  /// Methods ending in _VAL_1 to _VAL_5 are named by position. Nothing in the code says the ints
  /// they return are 1 to 5.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_VAL_1_get")]
  public static extern int IKP_INTEGRATION_METHOD_VAL_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_VAL_2_get")]
  public static extern int IKP_INTEGRATION_METHOD_VAL_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_VAL_3_get")]
  public static extern int IKP_INTEGRATION_METHOD_VAL_3_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_VAL_4_get")]
  public static extern int IKP_INTEGRATION_METHOD_VAL_4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_METHOD_VAL_5_get")]
  public static extern int IKP_INTEGRATION_METHOD_VAL_5_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_POLARITY_VAL_HIGH_get")]
  public static extern int IKP_INTEGRATION_POLARITY_VAL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_INTEGRATION_POLARITY_VAL_LOW_get")]
  public static extern int IKP_INTEGRATION_POLARITY_VAL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_METHOD_VAL_1_get")]
  public static extern int IKP_STROBE_METHOD_VAL_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_METHOD_VAL_2_get")]
  public static extern int IKP_STROBE_METHOD_VAL_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_METHOD_VAL_3_get")]
  public static extern int IKP_STROBE_METHOD_VAL_3_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_METHOD_VAL_4_get")]
  public static extern int IKP_STROBE_METHOD_VAL_4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_POLARITY_VAL_HIGH_get")]
  public static extern int IKP_STROBE_POLARITY_VAL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_STROBE_POLARITY_VAL_LOW_get")]
  public static extern int IKP_STROBE_POLARITY_VAL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE_get")]
  public static extern int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL_get")]
  public static extern int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE_get")]
  public static extern int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL_get")]
  public static extern int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_CHANNEL_VAL_A_get")]
  public static extern int IKP_SHAFT_ENCODER_CHANNEL_VAL_A_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_CHANNLE_VAL_B_get")]
  public static extern int IKP_SHAFT_ENCODER_CHANNLE_VAL_B_get();

  /// <summary>
  /// As with the numbered values above, the number in each name is not necessarily what the getter
  /// returns. Each one returns whatever its export holds, read at the time of the call.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512_get")]
  public static extern int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_LVAL_FILTER_DISABLE_get")]
  public static extern int IKP_LVAL_FILTER_DISABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_LVAL_FILTER_ENABLE_get")]
  public static extern int IKP_LVAL_FILTER_ENABLE_get();

  /// <summary>
  /// These MIN and MAX bounds are only read. No method in this class checks a value against them
  /// before it is passed to a setter such as IKapSetInfo.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN_get")]
  public static extern int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX_get")]
  public static extern int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_POLARITY_VAL_HIGH_get")]
  public static extern int IKP_GENERAL_INPUT_POLARITY_VAL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_POLARITY_VAL_LOW_get")]
  public static extern int IKP_GENERAL_INPUT_POLARITY_VAL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM_get")]
  public static extern int IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM_get();

  /// <summary>
  /// The sizes in these names (1M to 16M) are part of the identifier only. Each getter's int comes
  /// from the library and is not computed from the name.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M_get")]
  public static extern int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE_get")]
  public static extern int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_NO_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_NO_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2_get")]
  public static extern int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2_get();

  /// <summary>
  /// These eight EVENT_INPUT getters match the eight _COUNT getters further up by stem, but each
  /// binds to its own export. The name used here for encoder B is spelled differently from its
  /// _COUNT partner.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTERNAL_get")]
  public static extern int IKP_EVENT_INPUT_INTERNAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_GENERAL_1_get")]
  public static extern int IKP_EVENT_INPUT_GENERAL_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_GENERAL_2_get")]
  public static extern int IKP_EVENT_INPUT_GENERAL_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_SHAFT_ENCODER_A_get")]
  public static extern int IKP_EVENT_INPUT_SHAFT_ENCODER_A_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_SHFAT_ENCODER_B_get")]
  public static extern int IKP_EVENT_INPUT_SHFAT_ENCODER_B_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_BOARD_SYNC_IN_1_get")]
  public static extern int IKP_EVENT_INPUT_BOARD_SYNC_IN_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTEGRATION_SIG_1_get")]
  public static extern int IKP_EVENT_INPUT_INTEGRATION_SIG_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_EVENT_INPUT_INTEGRATION_SIG_2_get")]
  public static extern int IKP_EVENT_INPUT_INTEGRATION_SIG_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TEST_IMAGE_OFF_get")]
  public static extern int IKP_CXP_TEST_IMAGE_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TEST_IMAGE_1_get")]
  public static extern int IKP_CXP_TEST_IMAGE_1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TEST_IMAGE_2_get")]
  public static extern int IKP_CXP_TEST_IMAGE_2_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_VALID_DIR_BOTH_get")]
  public static extern int IKP_SHAFT_ENCODER1_VALID_DIR_BOTH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD_get")]
  public static extern int IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD_get")]
  public static extern int IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF_get")]
  public static extern int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON_get")]
  public static extern int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION_get();

  /// <summary>
  /// Six firmware-type values, two of them with a _NEW suffix. Each is its own export, and a
  /// comparison against IKP_CXP_FIRMWARE_TYPE_get's result has to use these run-time values.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_1_CAMERA_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_1_CAMERA_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_2_CAMERA_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_2_CAMERA_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_4_CAMERA_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_4_CAMERA_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_FIRMWARE_TYPE_8_CAMERA_get")]
  public static extern int IKP_CXP_FIRMWARE_TYPE_8_CAMERA_get();

  /// <summary>
  /// Eight source-channel values, A to H, one export each. Nothing in this class limits which of
  /// them may be combined with which setting.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H_get")]
  public static extern int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL_get")]
  public static extern int IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END_get")]
  public static extern int IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_VALID_COLUMN_ALL_get")]
  public static extern int IKP_CL_VALID_COLUMN_ALL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_VALID_COLUMN_EVEN_get")]
  public static extern int IKP_CL_VALID_COLUMN_EVEN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_VALID_COLUMN_ODD_get")]
  public static extern int IKP_CL_VALID_COLUMN_ODD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_SIGNAL_ENHANCE_MODE_OFF_get")]
  public static extern int IKP_CL_SIGNAL_ENHANCE_MODE_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_SIGNAL_ENHANCE_MODE_ON_get")]
  public static extern int IKP_CL_SIGNAL_ENHANCE_MODE_ON_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF_get")]
  public static extern int IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CL_LONG_DISTANCE_TRANSMISSION_ON_get")]
  public static extern int IKP_CL_LONG_DISTANCE_TRANSMISSION_ON_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_UART_PORT_get")]
  public static extern int IKP_CXP_UART_PORT_get();

  /// <summary>
  /// Image-save values for JPEG, TIFF and PNG follow. IKapSaveBuffer near the end takes an int as
  /// its last argument, and these getters also return int, so one can be passed there with no cast.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_DEFAULT_COMPRESSION_get")]
  public static extern int IKP_DEFAULT_COMPRESSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_QUALITYSUPERB_get")]
  public static extern int IKP_JPEG_QUALITYSUPERB_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_QUALITYGOOD_get")]
  public static extern int IKP_JPEG_QUALITYGOOD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_QUALITYNORMAL_get")]
  public static extern int IKP_JPEG_QUALITYNORMAL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_QUALITYAVERAGE_get")]
  public static extern int IKP_JPEG_QUALITYAVERAGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_QUALITYBAD_get")]
  public static extern int IKP_JPEG_QUALITYBAD_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TIFF_NONE_get")]
  public static extern int IKP_TIFF_NONE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TIFF_LZW_get")]
  public static extern int IKP_TIFF_LZW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PNG_Z_NO_COMPRESSION_get")]
  public static extern int IKP_PNG_Z_NO_COMPRESSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PNG_Z_BEST_SPEED_get")]
  public static extern int IKP_PNG_Z_BEST_SPEED_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PNG_Z_DEFAULT_COMPRESSION_get")]
  public static extern int IKP_PNG_Z_DEFAULT_COMPRESSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_PNG_Z_BEST_COMPRESSION_get")]
  public static extern int IKP_PNG_Z_BEST_COMPRESSION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SAVE_BUFFER_RED_BLUE_SWAP_get")]
  public static extern int IKP_SAVE_BUFFER_RED_BLUE_SWAP_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_THRESHOLD_3V3_get")]
  public static extern int IKP_GENERAL_OUTPUT_THRESHOLD_3V3_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_GENERAL_OUTPUT_THRESHOLD_24V_get")]
  public static extern int IKP_GENERAL_OUTPUT_THRESHOLD_24V_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_DEBOUNCE_MIN_get")]
  public static extern int IKP_SHAFT_ENCODER_DEBOUNCE_MIN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER_DEBOUNCE_MAX_get")]
  public static extern int IKP_SHAFT_ENCODER_DEBOUNCE_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT_THRESHOLD_5V_get")]
  public static extern int IKP_CXP_GENERAL_INPUT_THRESHOLD_5V_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_GENERAL_INPUT_THRESHOLD_3V_get")]
  public static extern int IKP_CXP_GENERAL_INPUT_THRESHOLD_3V_get();

  /// <summary>
  /// Two delay-mode values and a MIN/MAX pair for delays in lines. As with the other bounds,
  /// nothing here clamps a delay to the range they describe.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX_get")]
  public static extern int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL_get")]
  public static extern int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL_get")]
  public static extern int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF_get")]
  public static extern int IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TRIGGER_FRAME_ACTIVE_MODE_ON_get")]
  public static extern int IKP_TRIGGER_FRAME_ACTIVE_MODE_ON_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS_get")]
  public static extern int IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_ENABLE_OFF_get")]
  public static extern int IKP_JPEG_COMPRESS_ENABLE_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_ENABLE_ON_get")]
  public static extern int IKP_JPEG_COMPRESS_ENABLE_ON_get();

  /// <summary>
  /// The quality bounds are read-only here. Nothing in this class rejects a quality value outside
  /// them before it reaches a native call.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_QUALITY_MIN_get")]
  public static extern int IKP_JPEG_COMPRESS_QUALITY_MIN_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_JPEG_COMPRESS_QUALITY_MAX_get")]
  public static extern int IKP_JPEG_COMPRESS_QUALITY_MAX_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE_get")]
  public static extern int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE_get")]
  public static extern int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY_get")]
  public static extern int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE_get")]
  public static extern int IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY_get")]
  public static extern int IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_DATA_PACKED_TRANSFER_OFF_get")]
  public static extern int IKP_CXP_DATA_PACKED_TRANSFER_OFF_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_DATA_PACKED_TRANSFER_ON_get")]
  public static extern int IKP_CXP_DATA_PACKED_TRANSFER_ON_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_LEVEL_ALL_LOW_get")]
  public static extern int IKP_CXP_TRIG_LEVEL_ALL_LOW_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_LEVEL_ALL_HIGH_get")]
  public static extern int IKP_CXP_TRIG_LEVEL_ALL_HIGH_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1_get")]
  public static extern int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2_get")]
  public static extern int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2_get();

  /// <summary>
  /// The numbers in these thumbnail names are part of the identifier only. The actual factor each
  /// one stands for is whatever int the export returns.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_0_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_0_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_4_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_4_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_8_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_8_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_16_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_16_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKP_THUMBNAIL_SIZE_FACTOR_32_get")]
  public static extern int IKP_THUMBNAIL_SIZE_FACTOR_32_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBOARD_PACKING_get")]
  public static extern int IKAPBOARD_PACKING_get();

  /// <summary>
  /// The event getters return int, while IKapRegisterCallback and IKapUnRegisterCallback take a
  /// uint as their second argument. Passing one of these there needs an explicit cast, and in an
  /// unchecked context a negative value wraps; for example, (uint)(-1) is 4294967295.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GrabStart_get")]
  public static extern int IKEvent_GrabStart_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_FrameReady_get")]
  public static extern int IKEvent_FrameReady_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GrabStop_get")]
  public static extern int IKEvent_GrabStop_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_FrameLost_get")]
  public static extern int IKEvent_FrameLost_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_TimeOut_get")]
  public static extern int IKEvent_TimeOut_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_PixelClock_get")]
  public static extern int IKEvent_PixelClock_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_No_PixelClock_get")]
  public static extern int IKEvent_No_PixelClock_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_External_Trigger_Ignored_get")]
  public static extern int IKEvent_External_Trigger_Ignored_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_CXP_Over_Current_Protection_get")]
  public static extern int IKEvent_CXP_Over_Current_Protection_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_CXP_CRC_Check_Error_get")]
  public static extern int IKEvent_CXP_CRC_Check_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_CXP_Transfer_Error_get")]
  public static extern int IKEvent_CXP_Transfer_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_Line_Timeout_get")]
  public static extern int IKEvent_Line_Timeout_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_CXP_Incomplete_Frame_get")]
  public static extern int IKEvent_CXP_Incomplete_Frame_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GVB_Incomplete_Frame_get")]
  public static extern int IKEvent_GVB_Incomplete_Frame_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GVB_GVSP_CRC_Check_Error_get")]
  public static extern int IKEvent_GVB_GVSP_CRC_Check_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_Thumbnail_End_get")]
  public static extern int IKEvent_Thumbnail_End_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_SFP_Central_Line_End_get")]
  public static extern int IKEvent_SFP_Central_Line_End_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GrabLine_get")]
  public static extern int IKEvent_GrabLine_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_GrabLineEnd_get")]
  public static extern int IKEvent_GrabLineEnd_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_INPUT_FALLING_EDGE_get")]
  public static extern int IKEvent_INPUT_FALLING_EDGE_get();

  /// <summary>
  /// This getter's name is in capital letters, unlike its IKEvent neighbours, and its EntryPoint
  /// string matches that exactly. Since lookup is case-sensitive, the two must stay identical.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEVENT_INPUT_RISING_EDGE_get")]
  public static extern int IKEVENT_INPUT_RISING_EDGE_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_Start_Of_Frame_get")]
  public static extern int IKEvent_Start_Of_Frame_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_End_Of_Frame_get")]
  public static extern int IKEvent_End_Of_Frame_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_End_Of_Transfer_get")]
  public static extern int IKEvent_End_Of_Transfer_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKEvent_SubFrameReady_get")]
  public static extern int IKEvent_SubFrameReady_get();

  /// <summary>
  /// Board-kind values, returned as int. IKapGetBoardCount and IKapOpen take uint parameters, so
  /// passing one of these to them needs a cast.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKBoardUnknown_get")]
  public static extern int IKBoardUnknown_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKBoardALL_get")]
  public static extern int IKBoardALL_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKBoardUSB30_get")]
  public static extern int IKBoardUSB30_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKBoardPCIE_get")]
  public static extern int IKBoardPCIE_get();

  /// <summary>
  /// The functions near the end return int. To compare such a result with one of these values or
  /// with the IKStatus values below, read the value through its getter; none of the numbers is
  /// written in this code.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IK_RTN_OK_get")]
  public static extern int IK_RTN_OK_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IK_RTN_ERROR_get")]
  public static extern int IK_RTN_ERROR_get();

  /// <summary>
  /// The IKStatus getters run to the end of the constant block. Each returns an int read from the
  /// library at call time, so a table built from them must be filled at run time rather than at
  /// compile time.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Success_get")]
  public static extern int IKStatus_Success_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_BoardNotFound_get")]
  public static extern int IKStatus_BoardNotFound_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_AllocMemoryFail_get")]
  public static extern int IKStatus_AllocMemoryFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_InvalidParameter_get")]
  public static extern int IKStatus_InvalidParameter_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_OpenBoardFail_get")]
  public static extern int IKStatus_OpenBoardFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_TimeOut_get")]
  public static extern int IKStatus_TimeOut_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_WinError_get")]
  public static extern int IKStatus_WinError_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_BoardNotOpen_get")]
  public static extern int IKStatus_BoardNotOpen_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ConfigFilePathInvalid_get")]
  public static extern int IKStatus_ConfigFilePathInvalid_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ConfigParameterInvalid_get")]
  public static extern int IKStatus_ConfigParameterInvalid_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ZLP_get")]
  public static extern int IKStatus_ZLP_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ThreadUnsetup_get")]
  public static extern int IKStatus_ThreadUnsetup_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ThreadExist_get")]
  public static extern int IKStatus_ThreadExist_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CameraUnsupport_get")]
  public static extern int IKStatus_CameraUnsupport_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_XMLFileLoadFail_get")]
  public static extern int IKStatus_XMLFileLoadFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_NodeNotExist_get")]
  public static extern int IKStatus_NodeNotExist_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_WriteSerialFail_get")]
  public static extern int IKStatus_WriteSerialFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandNotExist_get")]
  public static extern int IKStatus_CommandNotExist_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandCollision_get")]
  public static extern int IKStatus_CommandCollision_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandMissRequirement_get")]
  public static extern int IKStatus_CommandMissRequirement_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandNotAllow_get")]
  public static extern int IKStatus_CommandNotAllow_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandSyntaxError_get")]
  public static extern int IKStatus_CommandSyntaxError_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_NodeTypeDismatch_get")]
  public static extern int IKStatus_NodeTypeDismatch_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_FeatureUnSupport_get")]
  public static extern int IKStatus_FeatureUnSupport_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CommandResultNoExit_get")]
  public static extern int IKStatus_CommandResultNoExit_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CLRegPathNotFound_get")]
  public static extern int IKStatus_CLRegPathNotFound_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CLDLLNotFound_get")]
  public static extern int IKStatus_CLDLLNotFound_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CameraNotFound_get")]
  public static extern int IKStatus_CameraNotFound_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_BufferTooSmall_get")]
  public static extern int IKStatus_BufferTooSmall_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_BaudrateNotSupport_get")]
  public static extern int IKStatus_BaudrateNotSupport_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_CameraInUse_get")]
  public static extern int IKStatus_CameraInUse_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_FPGA_EraseFlashFail_get")]
  public static extern int IKStatus_FPGA_EraseFlashFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_FPGA_CheckFail_get")]
  public static extern int IKStatus_FPGA_CheckFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_BoardNotBindingCOM_get")]
  public static extern int IKStatus_BoardNotBindingCOM_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_ReadRegFail_get")]
  public static extern int IKStatus_ReadRegFail_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Invalid_Mutex_get")]
  public static extern int IKStatus_Invalid_Mutex_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Mutex_Locked_get")]
  public static extern int IKStatus_Mutex_Locked_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Invalid_Handle_get")]
  public static extern int IKStatus_Invalid_Handle_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Set_Info_Error_get")]
  public static extern int IKStatus_Set_Info_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Grab_Pending_get")]
  public static extern int IKStatus_Grab_Pending_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Insufficient_Resource_get")]
  public static extern int IKStatus_Insufficient_Resource_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Grab_Abort_get")]
  public static extern int IKStatus_Grab_Abort_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Need_Reboot_get")]
  public static extern int IKStatus_Need_Reboot_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Need_Restart_get")]
  public static extern int IKStatus_Need_Restart_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Not_Implement_get")]
  public static extern int IKStatus_Not_Implement_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Not_In_Callback_get")]
  public static extern int IKStatus_Not_In_Callback_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Not_Match_Driver_Version_get")]
  public static extern int IKStatus_Not_Match_Driver_Version_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Prm_Not_Available_get")]
  public static extern int IKStatus_Prm_Not_Available_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Prm_Locked_get")]
  public static extern int IKStatus_Prm_Locked_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Logic_Error_get")]
  public static extern int IKStatus_Logic_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Out_Of_Bounds_get")]
  public static extern int IKStatus_Out_Of_Bounds_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Dvp_Error_get")]
  public static extern int IKStatus_Dvp_Error_get();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKStatus_Prm_Write_Only_get")]
  public static extern int IKStatus_Prm_Write_Only_get();

  /// <summary>
  /// Field accessors for a native struct. Each _set writes one field and each _get reads it, both
  /// through a HandleRef to the struct. HandleRef keeps its wrapper object reachable until the call
  /// returns, so the struct cannot be finalized and freed in the middle of an access. uint maps to
  /// a 32-bit unsigned field, and values above 2147483647 stay positive.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uFull_set")]
  public static extern void IKAPBUFFERSTATUS_uFull_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uFull_get")]
  public static extern uint IKAPBUFFERSTATUS_uFull_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uEmpty_set")]
  public static extern void IKAPBUFFERSTATUS_uEmpty_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uEmpty_get")]
  public static extern uint IKAPBUFFERSTATUS_uEmpty_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uTransfer_set")]
  public static extern void IKAPBUFFERSTATUS_uTransfer_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uTransfer_get")]
  public static extern uint IKAPBUFFERSTATUS_uTransfer_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uOverflow_set")]
  public static extern void IKAPBUFFERSTATUS_uOverflow_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uOverflow_get")]
  public static extern uint IKAPBUFFERSTATUS_uOverflow_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uLineNum_set")]
  public static extern void IKAPBUFFERSTATUS_uLineNum_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUS_uLineNum_get")]
  public static extern uint IKAPBUFFERSTATUS_uLineNum_get(HandleRef jarg1);

  /// <summary>
  /// Allocates the struct in native memory and returns a raw pointer to it. The pointer pairs with
  /// delete_IKAPBUFFERSTATUS, which takes it back wrapped in a HandleRef. After that call, no
  /// accessor may be given the same pointer.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAPBUFFERSTATUS")]
  public static extern IntPtr new_IKAPBUFFERSTATUS();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAPBUFFERSTATUS")]
  public static extern void delete_IKAPBUFFERSTATUS(HandleRef jarg1);

  /// <summary>
  /// Same accessor pattern for a wider struct. Its first five fields have the same names as
  /// IKAPBUFFERSTATUS, but they are reached through separate exports, so a handle to one struct
  /// type cannot stand in for the other.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFull_set")]
  public static extern void IKAPBUFFERSTATUSEX_uFull_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFull_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uFull_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uEmpty_set")]
  public static extern void IKAPBUFFERSTATUSEX_uEmpty_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uEmpty_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uEmpty_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTransfer_set")]
  public static extern void IKAPBUFFERSTATUSEX_uTransfer_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTransfer_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uTransfer_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uOverflow_set")]
  public static extern void IKAPBUFFERSTATUSEX_uOverflow_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uOverflow_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uOverflow_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uLineNum_set")]
  public static extern void IKAPBUFFERSTATUSEX_uLineNum_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uLineNum_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uLineNum_get(HandleRef jarg1);

  /// <summary>
  /// ulong maps to an unsigned 64-bit field. For example, a size of 5000000000, which does not fit
  /// in a uint, passes through intact.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uCompressSize_set")]
  public static extern void IKAPBUFFERSTATUSEX_uCompressSize_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uCompressSize_get")]
  public static extern ulong IKAPBUFFERSTATUSEX_uCompressSize_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTimestamp_set")]
  public static extern void IKAPBUFFERSTATUSEX_uTimestamp_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTimestamp_get")]
  public static extern ulong IKAPBUFFERSTATUSEX_uTimestamp_get(HandleRef jarg1);

  /// <summary>
  /// double is passed and returned as a 64-bit floating-point value with no conversion. The setter
  /// writes the field exactly as given.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_dFrameRate_set")]
  public static extern void IKAPBUFFERSTATUSEX_dFrameRate_set(HandleRef jarg1, double jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_dFrameRate_get")]
  public static extern double IKAPBUFFERSTATUSEX_dFrameRate_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_set")]
  public static extern void IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uThumbnailSize_set")]
  public static extern void IKAPBUFFERSTATUSEX_uThumbnailSize_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uThumbnailSize_get")]
  public static extern ulong IKAPBUFFERSTATUSEX_uThumbnailSize_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_set")]
  public static extern void IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_get")]
  public static extern ulong IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uVaryFrameEnd_set")]
  public static extern void IKAPBUFFERSTATUSEX_uVaryFrameEnd_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uVaryFrameEnd_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uVaryFrameEnd_get(HandleRef jarg1);

  /// <summary>
  /// uLevel and the trigger-id field below are 32-bit unsigned, while the start timestamp between
  /// them is 64-bit. Each accessor's parameter type fixes the width of the field it touches.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uLevel_set")]
  public static extern void IKAPBUFFERSTATUSEX_uLevel_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uLevel_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uLevel_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFrameStartTimestamp_set")]
  public static extern void IKAPBUFFERSTATUSEX_uFrameStartTimestamp_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFrameStartTimestamp_get")]
  public static extern ulong IKAPBUFFERSTATUSEX_uFrameStartTimestamp_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFrameTriggerId_set")]
  public static extern void IKAPBUFFERSTATUSEX_uFrameTriggerId_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_uFrameTriggerId_get")]
  public static extern uint IKAPBUFFERSTATUSEX_uFrameTriggerId_get(HandleRef jarg1);

  /// <summary>
  /// Reserved is handled as a raw block. The getter returns an IntPtr into native memory, and the
  /// setter takes a HandleRef, so the caller supplies a pointer wrapped with the object that owns
  /// it. How many bytes the block spans is not stated in this code.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_Reserved_set")]
  public static extern void IKAPBUFFERSTATUSEX_Reserved_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPBUFFERSTATUSEX_Reserved_get")]
  public static extern IntPtr IKAPBUFFERSTATUSEX_Reserved_get(HandleRef jarg1);

  /// <summary>
  /// Allocation and release follow the same pairing as IKAPBUFFERSTATUS: the IntPtr returned here
  /// goes back to delete_IKAPBUFFERSTATUSEX exactly once, wrapped in a HandleRef.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAPBUFFERSTATUSEX")]
  public static extern IntPtr new_IKAPBUFFERSTATUSEX();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAPBUFFERSTATUSEX")]
  public static extern void delete_IKAPBUFFERSTATUSEX(HandleRef jarg1);

  /// <summary>
  /// Three unsigned 32-bit fields with a get and set each, followed by its own allocate and release
  /// pair.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uBoardType_set")]
  public static extern void IKAPERRORINFO_uBoardType_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uBoardType_get")]
  public static extern uint IKAPERRORINFO_uBoardType_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uBoardIndex_set")]
  public static extern void IKAPERRORINFO_uBoardIndex_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uBoardIndex_get")]
  public static extern uint IKAPERRORINFO_uBoardIndex_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uErrorCode_set")]
  public static extern void IKAPERRORINFO_uErrorCode_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAPERRORINFO_uErrorCode_get")]
  public static extern uint IKAPERRORINFO_uErrorCode_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAPERRORINFO")]
  public static extern IntPtr new_IKAPERRORINFO();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAPERRORINFO")]
  public static extern void delete_IKAPERRORINFO(HandleRef jarg1);

  /// <summary>
  /// Accessors for a native struct whose SlavePort field is read as an IntPtr and written through a
  /// HandleRef, like Reserved in IKAPBUFFERSTATUSEX. The other fields are unsigned 32-bit values.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_BoardIndex_set")]
  public static extern void IKAP_CXP_BOARD_INFO_BoardIndex_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_BoardIndex_get")]
  public static extern uint IKAP_CXP_BOARD_INFO_BoardIndex_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_MasterPort_set")]
  public static extern void IKAP_CXP_BOARD_INFO_MasterPort_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_MasterPort_get")]
  public static extern uint IKAP_CXP_BOARD_INFO_MasterPort_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_SlaveCount_set")]
  public static extern void IKAP_CXP_BOARD_INFO_SlaveCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_SlaveCount_get")]
  public static extern uint IKAP_CXP_BOARD_INFO_SlaveCount_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_SlavePort_set")]
  public static extern void IKAP_CXP_BOARD_INFO_SlavePort_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_SlavePort_get")]
  public static extern IntPtr IKAP_CXP_BOARD_INFO_SlavePort_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_CameraIndex_set")]
  public static extern void IKAP_CXP_BOARD_INFO_CameraIndex_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_CameraIndex_get")]
  public static extern uint IKAP_CXP_BOARD_INFO_CameraIndex_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_Topology_set")]
  public static extern void IKAP_CXP_BOARD_INFO_Topology_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_Topology_get")]
  public static extern uint IKAP_CXP_BOARD_INFO_Topology_get(HandleRef jarg1);

  /// <summary>
  /// string parameters and return values are marshalled as null-terminated text in DllImport's
  /// default character set. The setter copies the managed string into a temporary native buffer for
  /// the call, and the getter produces a new managed string on each call.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_Reserved_set")]
  public static extern void IKAP_CXP_BOARD_INFO_Reserved_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CXP_BOARD_INFO_Reserved_get")]
  public static extern string IKAP_CXP_BOARD_INFO_Reserved_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAP_CXP_BOARD_INFO")]
  public static extern IntPtr new_IKAP_CXP_BOARD_INFO();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAP_CXP_BOARD_INFO")]
  public static extern void delete_IKAP_CXP_BOARD_INFO(HandleRef jarg1);

  /// <summary>
  /// Accessors for a native struct in which the MAC, Ip, SubNetMask, GateWay and Reserved2 fields
  /// are text. These are read and written as strings, while the remaining fields are unsigned
  /// 32-bit values.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_BoardIndex_set")]
  public static extern void IKAP_GVB_BOARD_INFO_BoardIndex_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_BoardIndex_get")]
  public static extern uint IKAP_GVB_BOARD_INFO_BoardIndex_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_MasterPort_set")]
  public static extern void IKAP_GVB_BOARD_INFO_MasterPort_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_MasterPort_get")]
  public static extern uint IKAP_GVB_BOARD_INFO_MasterPort_get(HandleRef jarg1);

  /// <summary>
  /// A string setter sends the whole managed string. The C# side knows nothing of how much room the
  /// native field has, and nothing here checks the length.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_MAC_set")]
  public static extern void IKAP_GVB_BOARD_INFO_MAC_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_MAC_get")]
  public static extern string IKAP_GVB_BOARD_INFO_MAC_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_Ip_set")]
  public static extern void IKAP_GVB_BOARD_INFO_Ip_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_Ip_get")]
  public static extern string IKAP_GVB_BOARD_INFO_Ip_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SubNetMask_set")]
  public static extern void IKAP_GVB_BOARD_INFO_SubNetMask_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SubNetMask_get")]
  public static extern string IKAP_GVB_BOARD_INFO_SubNetMask_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_GateWay_set")]
  public static extern void IKAP_GVB_BOARD_INFO_GateWay_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_GateWay_get")]
  public static extern string IKAP_GVB_BOARD_INFO_GateWay_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SlaveCount_set")]
  public static extern void IKAP_GVB_BOARD_INFO_SlaveCount_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SlaveCount_get")]
  public static extern uint IKAP_GVB_BOARD_INFO_SlaveCount_get(HandleRef jarg1);

  /// <summary>
  /// SlavePort follows the same IntPtr-in-getter, HandleRef-in-setter pattern as the CXP struct.
  /// The getter's pointer refers into the struct itself and is only valid while that struct is
  /// allocated.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SlavePort_set")]
  public static extern void IKAP_GVB_BOARD_INFO_SlavePort_set(HandleRef jarg1, HandleRef jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_SlavePort_get")]
  public static extern IntPtr IKAP_GVB_BOARD_INFO_SlavePort_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_EffectPixel_set")]
  public static extern void IKAP_GVB_BOARD_INFO_EffectPixel_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_EffectPixel_get")]
  public static extern uint IKAP_GVB_BOARD_INFO_EffectPixel_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_Reserved2_set")]
  public static extern void IKAP_GVB_BOARD_INFO_Reserved2_set(HandleRef jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_GVB_BOARD_INFO_Reserved2_get")]
  public static extern string IKAP_GVB_BOARD_INFO_Reserved2_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAP_GVB_BOARD_INFO")]
  public static extern IntPtr new_IKAP_GVB_BOARD_INFO();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAP_GVB_BOARD_INFO")]
  public static extern void delete_IKAP_GVB_BOARD_INFO(HandleRef jarg1);

  /// <summary>
  /// BusAddress is a 64-bit unsigned field, Size a 32-bit unsigned field and UserPointer a raw
  /// pointer. An IntPtr neither pins nor owns what it points to, so the memory behind UserPointer
  /// has to be kept valid by whoever stores it.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_BusAddress_set")]
  public static extern void IKAP_BUS_MEMORY_BusAddress_set(HandleRef jarg1, ulong jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_BusAddress_get")]
  public static extern ulong IKAP_BUS_MEMORY_BusAddress_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_Size_set")]
  public static extern void IKAP_BUS_MEMORY_Size_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_Size_get")]
  public static extern uint IKAP_BUS_MEMORY_Size_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_UserPointer_set")]
  public static extern void IKAP_BUS_MEMORY_UserPointer_set(HandleRef jarg1, IntPtr jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_BUS_MEMORY_UserPointer_get")]
  public static extern IntPtr IKAP_BUS_MEMORY_UserPointer_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAP_BUS_MEMORY")]
  public static extern IntPtr new_IKAP_BUS_MEMORY();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAP_BUS_MEMORY")]
  public static extern void delete_IKAP_BUS_MEMORY(HandleRef jarg1);

  /// <summary>
  /// The fields use byte, byte, ushort and uint, which are 8, 8, 16 and 32 bits wide. A wider
  /// managed value needs an explicit cast to fit, and in an unchecked context casting 300 to byte
  /// yields 44.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_strength_set")]
  public static extern void IKAP_CENTRAL_INFO_strength_set(HandleRef jarg1, byte jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_strength_get")]
  public static extern byte IKAP_CENTRAL_INFO_strength_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_block_id_set")]
  public static extern void IKAP_CENTRAL_INFO_block_id_set(HandleRef jarg1, byte jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_block_id_get")]
  public static extern byte IKAP_CENTRAL_INFO_block_id_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_pos_x_set")]
  public static extern void IKAP_CENTRAL_INFO_pos_x_set(HandleRef jarg1, ushort jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_pos_x_get")]
  public static extern ushort IKAP_CENTRAL_INFO_pos_x_get(HandleRef jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_pos_y_set")]
  public static extern void IKAP_CENTRAL_INFO_pos_y_set(HandleRef jarg1, uint jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKAP_CENTRAL_INFO_pos_y_get")]
  public static extern uint IKAP_CENTRAL_INFO_pos_y_get(HandleRef jarg1);

  /// <summary>
  /// The last native struct in the file, with the same allocate and release pairing as the others:
  /// the pointer from new_IKAP_CENTRAL_INFO goes back to delete_IKAP_CENTRAL_INFO once.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_new_IKAP_CENTRAL_INFO")]
  public static extern IntPtr new_IKAP_CENTRAL_INFO();

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_delete_IKAP_CENTRAL_INFO")]
  public static extern void delete_IKAP_CENTRAL_INFO(HandleRef jarg1);

  /// <summary>
  /// From here on the functions return int results and pass values back through ref parameters. A
  /// ref parameter is passed as a pointer to the variable, which native code may read and
  /// overwrite. C# requires the variable to be definitely assigned before the call.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetVersion")]
  public static extern int IKapGetVersion(ref uint jarg1);

  /// <summary>
  /// The first argument is a plain uint passed by value. The count comes back through the second
  /// argument, so the caller should read it only after checking the int result.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetBoardCount")]
  public static extern int IKapGetBoardCount(uint jarg1, ref uint jarg2);

  /// <summary>
  /// A StringBuilder is marshalled as a writable character buffer sized by its Capacity, and native
  /// text written into it is copied back into the builder after the call. The ref uint beside it is
  /// passed both ways, so whatever the native side writes there is visible to the caller
  /// afterwards.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetBoardName")]
  public static extern int IKapGetBoardName(uint jarg1, uint jarg2, System.Text.StringBuilder jarg3, ref uint jarg4);

  /// <summary>
  /// Returns the board handle as a raw IntPtr. Unlike the struct accessors, the board functions
  /// take this handle as IntPtr, so nothing in their signatures ties its lifetime to a managed
  /// object. It pairs with IKapClose, which takes the same pointer back.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapOpen")]
  public static extern IntPtr IKapOpen(uint jarg1, uint jarg2);

  /// <summary>
  /// The CXP and GVB open calls take a third argument as a HandleRef, which keeps the wrapper of
  /// the struct it points to reachable for the length of the call.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapOpenCXP")]
  public static extern IntPtr IKapOpenCXP(uint jarg1, uint jarg2, HandleRef jarg3);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapOpenGVB")]
  public static extern IntPtr IKapOpenGVB(uint jarg1, uint jarg2, HandleRef jarg3);

  /// <summary>
  /// Takes a single raw pointer and returns a handle, both as IntPtr. Nothing here keeps the memory
  /// behind the argument alive during the call; the caller must keep it valid itself.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapOpenWithSpecificInfo")]
  public static extern IntPtr IKapOpenWithSpecificInfo(IntPtr jarg1);

  /// <summary>
  /// Takes the handle that an open call returned. The handle is a plain IntPtr, so after this call
  /// nothing stops managed code from passing the same value to another function; it should not be
  /// used again.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapClose")]
  public static extern int IKapClose(IntPtr jarg1);

  /// <summary>
  /// The file path is marshalled like any other string parameter, as null-terminated text in the
  /// default character set. Characters the set cannot represent do not reach the native side
  /// unchanged.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapLoadConfigurationFromFile")]
  public static extern int IKapLoadConfigurationFromFile(IntPtr jarg1, string jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSaveConfigurationToFile")]
  public static extern int IKapSaveConfigurationToFile(IntPtr jarg1, string jarg2);

  /// <summary>
  /// Two widths of the same read: IKapGetInfo writes a 32-bit int and IKapGetInfo64 a 64-bit long,
  /// each selected by the uint second argument. The 32-bit form cannot carry a value outside the
  /// range of int back to the caller.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetInfo")]
  public static extern int IKapGetInfo(IntPtr jarg1, uint jarg2, ref int jarg3);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetInfo64")]
  public static extern int IKapGetInfo64(IntPtr jarg1, uint jarg2, ref long jarg3);

  /// <summary>
  /// The setters mirror the two readers: IKapSetInfo sends a 32-bit int and IKapSetInfo64 a 64-bit
  /// long, both by value, each with the same uint selector in second place.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSetInfo")]
  public static extern int IKapSetInfo(IntPtr jarg1, uint jarg2, int jarg3);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSetInfo64")]
  public static extern int IKapSetInfo64(IntPtr jarg1, uint jarg2, long jarg3);

  /// <summary>
  /// The third and fourth arguments are raw IntPtr values. If one of them comes from
  /// Marshal.GetFunctionPointerForDelegate, the delegate must stay reachable for as long as native
  /// code may call it, since nothing in this signature holds it.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapRegisterCallback")]
  public static extern int IKapRegisterCallback(IntPtr jarg1, uint jarg2, IntPtr jarg3, IntPtr jarg4);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapUnRegisterCallback")]
  public static extern int IKapUnRegisterCallback(IntPtr jarg1, uint jarg2);

  /// <summary>
  /// The second argument is an int passed by value. Like every function in this section, the result
  /// comes back as an int for the caller to inspect.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapStartGrab")]
  public static extern int IKapStartGrab(IntPtr jarg1, int jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapStopGrab")]
  public static extern int IKapStopGrab(IntPtr jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapWaitGrab")]
  public static extern int IKapWaitGrab(IntPtr jarg1);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapClearGrab")]
  public static extern int IKapClearGrab(IntPtr jarg1);

  /// <summary>
  /// The second argument is passed by reference, so native code may write an int back into it. The
  /// third is a 64-bit long passed by value.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapWaitOneFrameReady")]
  public static extern int IKapWaitOneFrameReady(IntPtr jarg1, ref int jarg2, long jarg3);

  /// <summary>
  /// Receives a native address through ref IntPtr. The returned IntPtr does not pin or own that
  /// memory; it is only a number the caller can use with Marshal methods or unsafe code while the
  /// buffer is valid.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetBufferAddress")]
  public static extern int IKapGetBufferAddress(IntPtr jarg1, int jarg2, ref IntPtr jarg3);

  /// <summary>
  /// These two functions send an address as IntPtr. If the address is that of a managed array, the
  /// array has to stay pinned, for example with a GCHandle, for as long as the native side uses it.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSetBufferAddress")]
  public static extern int IKapSetBufferAddress(IntPtr jarg1, int jarg2, IntPtr jarg3);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSetDvpBufferAddress")]
  public static extern int IKapSetDvpBufferAddress(IntPtr jarg1, int jarg2, IntPtr jarg3);

  /// <summary>
  /// The third argument is a HandleRef to a native struct that the function fills in. The struct
  /// wrapper is kept reachable until the call returns, and the caller reads the fields afterwards
  /// through the accessors above.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetBufferStatus")]
  public static extern int IKapGetBufferStatus(IntPtr jarg1, int jarg2, HandleRef jarg3);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetBufferStatusEx")]
  public static extern int IKapGetBufferStatusEx(IntPtr jarg1, int jarg2, HandleRef jarg3);

  /// <summary>
  /// Takes the handle and an int, both by value. Nothing is passed back except the int result.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapReleaseBuffer")]
  public static extern int IKapReleaseBuffer(IntPtr jarg1, int jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetCameraStatus")]
  public static extern int IKapGetCameraStatus(IntPtr jarg1, ref int jarg2);

  /// <summary>
  /// Returns nothing, and passes the bool by value. By default DllImport marshals bool as a 4-byte
  /// value, zero for false and non-zero for true.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetLastError")]
  public static extern void IKapGetLastError(HandleRef jarg1, bool jarg2);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetSerialPort")]
  public static extern int IKapGetSerialPort(IntPtr jarg1, ref int jarg2);

  /// <summary>
  /// The frame rate comes back through a ref double, a 64-bit floating-point value written in
  /// place.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetFrameRate")]
  public static extern int IKapGetFrameRate(IntPtr jarg1, ref double jarg2);

  /// <summary>
  /// Takes the handle, an int, a path string and a final int, all by value. The path is marshalled
  /// as null-terminated text in the default character set.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapSaveBuffer")]
  public static extern int IKapSaveBuffer(IntPtr jarg1, int jarg2, string jarg3, int jarg4);

  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapLoadBuffer")]
  public static extern int IKapLoadBuffer(IntPtr jarg1, int jarg2, string jarg3);

  /// <summary>
  /// Takes only the handle and returns an int result; nothing else is exchanged.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapPrepareGrab")]
  public static extern int IKapPrepareGrab(IntPtr jarg1);

  /// <summary>
  /// Two ref uint values travel in both directions around a HandleRef to a native struct. That
  /// struct's wrapper stays reachable for the length of the call, and the caller reads the uint
  /// values back after it returns.
  /// </summary>
  [DllImport("IKapBoard", EntryPoint="CSharp_SydaRia_IKapGetCentralLine")]
  public static extern int IKapGetCentralLine(IntPtr jarg1, ref uint jarg2, HandleRef jarg3, ref uint jarg4);

}

}
