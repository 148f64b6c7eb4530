namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
}
