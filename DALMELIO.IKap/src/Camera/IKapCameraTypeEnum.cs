/*
 * Camera connection kinds; UnKnown is first, so it is the default value.
 */
namespace DALMELIO.Ikap.Camera

{

    internal enum IKapCameraTypeEnum

    {

        UnKnown,

        GigE,

        Usb,

        CameraLink

    }

}
