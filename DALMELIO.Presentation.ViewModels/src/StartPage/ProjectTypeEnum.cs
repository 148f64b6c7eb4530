namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// Where a project loaded from the start page came from: a file or recent entry (Default), a
    /// blank project, a template or a sample.
    /// </summary>
    public enum ProjectTypeEnum
    {
        Default,
        Blank,
        Template,
        Sample,
    }
}
