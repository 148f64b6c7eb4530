/*
 * Plain holder of five settable strings for one command tip, with no behaviour of its own.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// 命令提示
    /// </summary>
    public  class CommandTip
    {
        public string Title { get; set; }

        public string Command { get; set; }

        public string ControlWord { get; set; }

        public string Tip { get; set; }

        public string ReturnCommand { get; set; }
    }
}
