/*
 * Numbers the default-button choices from zero, so Button1 maps to 0 and Button4 to 3.
 */
namespace DALMELIO.Infrastructure.Services
{
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    public enum MessageBoxDefaultButton
    {
        Button1 = 0,
        Button2 = 1,
        Button3 = 2,
        Button4 = 3
    }
}
