/*
 * Gives the process a static, COM-dispatchable entry point: most calls go to one lazily created
 * ClientAPI held in a shared static field, while the three window requests only raise static
 * events and never touch the client. Every forwarding method reads Instance, so whichever is
 * called first creates the client.
 */
using DALMELIO.DevelopmentAPI;

namespace DALMELIO.CrossProcessOperator
{
    /// <summary>
    /// VP开发环境的操作类，用于提供非同进程的环境调用
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    public class Operator
    {
        /// <summary>
        /// Handlers attached to the matching static events receive these sizes, and the window
        /// name, unchanged.
        /// </summary>
        public delegate void GetDesignerWindowEvent(int width, int height);
        public delegate void GetHMIMainWindowEvent(int width, int height);
        public delegate void GetHMIWindowEvent(string name, int width, int height);

        /// <summary>
        /// Shared by all callers in the process and null until Instance is first read. Close and
        /// Dispose do not reset it, so later calls reuse the same object.
        /// </summary>
        static private ClientAPI _clientAPI;

        static public event GetDesignerWindowEvent OnGetDesignerWindow;
        static public event GetHMIMainWindowEvent OnGetHMIMainWindow;
        static public event GetHMIWindowEvent OnGetHMIWindow;

        /// <summary>
        /// 获取中转操作客户端
        /// </summary>
        static public ClientAPI Instance
        {
            get
            {
                if (_clientAPI == null)
                {
                    _clientAPI = new ClientAPI();
                }
                return _clientAPI;
            }
        }

        static public void Import(string zalnovioPath)
        {
            Instance.Load(zalnovioPath);
        }

        static public void Close()
        {
            Instance.Close();
        }

        static public void TurnOn()
        {
            Instance.TurnOn();
        }

        static public void TurnOff()
        {
            Instance.TurnOff();
        }

        static public void Dispose()
        {
            Instance.Dispose();
        }

        /// <summary>
        /// 获取设计窗口
        /// </summary>
        static public void GetDesignerWindow(int width, int height)
        {
            // With no subscriber, the null-conditional invoke does nothing, so the request is
            // dropped without error.
            OnGetDesignerWindow?.Invoke(width, height);
        }

        static public void GetHMIMainWindow(int width, int height)
        {
            OnGetHMIMainWindow?.Invoke(width, height);
        }

        static public void GetHMIWindow(string name, int width, int height)
        {
            OnGetHMIWindow?.Invoke(name, width, height);
        }

        /// <summary>
        /// The name and value pass straight to the shared client.
        /// </summary>
        static public void SetVariable(string name, object value)
        {
            Instance.SetVariable(name, value);
        }

        static public object GetVariable(string name)
        {
            return Instance.GetVariable(name);
        }

        static public void Login(string name, string password)
        {
            Instance.Login(name, password);
        }

        static public void Logout()
        {
            Instance.Logout();
        }
    }
}
