namespace CalmeMex.Windows.Native.EventHooks
{
    /// <summary>
    /// The WinEvent hook's callback shape, as SystemListener raises it
    /// </summary>
    public static class HookManager
    {
        public delegate void WinHookEventHandler(object sender, WinEventHookEventArgs e);
    }
}
