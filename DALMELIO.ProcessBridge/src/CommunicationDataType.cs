namespace DALMELIO.ProcessBridge
{
    /// <summary>
    /// The commands of the channel. The VP side (DALMELIO.Services.Communication) and the client
    /// side (DALMELIO.DevelopmentAPI) name the same commands differently; both names carry one value.
    /// </summary>
    public enum CommunicationDataType
    {
        VPOStart,
        VPOCancel,
        GetDesignWindow,
        GetHMIShowWindow,
        GetHMIMinAndParentWindow,
        VariableWrite,
        VariableRead,
        LogIn,
        LogOut,

        TurnOn = VPOStart,
        TurnOff = VPOCancel,
        DesignerWindowHandle = GetDesignWindow,
        HMIMainWindowHandle = GetHMIShowWindow,
        HMIWindowHandle = GetHMIMinAndParentWindow,
        SetVariable = VariableWrite,
        GetVariable = VariableRead,
        Login = LogIn,
        Logout = LogOut,
    }
}
