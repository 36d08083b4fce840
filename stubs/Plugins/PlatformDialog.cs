// Stand-in for the native dialog plug-in (PlatformDialog): the dialog is printed through EngineHost.output and kept
// as the open dialog until the host answers it with PressLeft() / PressRight().
using System;
using UnityEngine;

public static class PlatformDialog
{
    public enum Type
    {
        OKCancel,
        SubmitOnly
    }

    static string leftLabel = "Cancel", rightLabel = "OK";
    static Action openLeft, openRight;

    public static void SetButtonLabel(string left, string right)
    {
        leftLabel = left;
        rightLabel = right;
    }

    public static void Show(string message, Type type, Action onLeft, Action onRight)
    {
        Show(null, message, type, onLeft, onRight);
    }

    public static void Show(string title, string message, Type type, Action onLeft, Action onRight)
    {
        isOpen = true;
        openLeftLabel = leftLabel;
        openRightLabel = type == Type.SubmitOnly ? null : rightLabel;
        openLeft = onLeft;
        openRight = type == Type.SubmitOnly ? null : onRight;
        string buttons = type == Type.SubmitOnly ? "[" + openLeftLabel + "]" : "[" + openLeftLabel + "] [" + openRightLabel + "]";
        EngineHost.output?.Invoke("[PlatformDialog] " + (title != null ? title + " | " : "") + message + " " + buttons);
    }

    // Host-side (start/tests): the open dialog, if any.
    public static bool isOpen { get; private set; }
    public static string openLeftLabel { get; private set; }
    public static string openRightLabel { get; private set; }

    // Host-side (start/tests): presses the left (for SubmitOnly: the only) button of the open dialog.
    public static void PressLeft()
    {
        Answer(openLeft);
    }

    // Host-side (start/tests): presses the right button of the open dialog.
    public static void PressRight()
    {
        Answer(openRight);
    }

    static void Answer(Action callback)
    {
        if (!isOpen)
            throw new InvalidOperationException("PlatformDialog: no dialog is open");
        isOpen = false;
        openLeft = openRight = null;
        EngineHost.output?.Invoke("[PlatformDialog] closed");
        if (callback != null)
            callback();
    }

    // Host-side (tests): closes any dialog without answering, labels back to the defaults.
    public static void HostReset()
    {
        isOpen = false;
        openLeft = openRight = null;
        openLeftLabel = openRightLabel = null;
        leftLabel = "Cancel";
        rightLabel = "OK";
    }
}
