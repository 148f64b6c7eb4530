/*
 * Extends IRootWindow with settable content, a plain Show, and two ShowDialogExtension overloads,
 * one of which takes a callback that receives the window.
 */
using System;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IDialogWindow : IRootWindow
    {
        object Content { get; set; }

        void Show();

        void ShowDialogExtension();

        void ShowDialogExtension(Action<IDialogWindow> preMessageShow);
    }
}
