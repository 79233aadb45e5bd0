/*
 * Connects the desktop script engine to a host application through events. Each Fire method raises
 * one event and returns that handler's result, or null/false/nothing when no handler is attached.
 * With a multicast event, a value-returning handler list yields the last handler's result. The
 * constructor builds a DesktopDslExecutionContext that points back to this bridge. The credential
 * check reads the current bookmark from that context, so the context's bookmark must be set before
 * it runs.
 */
using System;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
namespace CalmeMex.DomainSpecificLanguages.DesktopScript;
using System.Diagnostics;
using CalmeMex.Logging;
using Model.Common.Bookmarks;
public class DesktopDslBridge : DslBridgeBase {
	public delegate void OnLogAction(string message);
	public delegate StartProcessResult OnStartProcessAction(string executableName, string arguments,
		string workingDirectory, int timeout);
	public delegate void OnAlertAction(string message, string caption);
	public delegate Process? WaitProcessAction(ProcessMatchOptions matchOptions, bool isMainScriptProcess);
	public delegate void BringToForegroundAction(BringToForegroundOptions options);
	public delegate string SendKeysDelegate(String textString, bool anyWindow);
	public delegate string TextInOutDelegate(string textString);
	public delegate bool ControlSelectDelegate(ControlSelectOptions selectOptions, IntPtr hWndWindowToSearch);
	public delegate void MouseEventDelegate(int x, int y);
	public delegate string ReturnStringDelegate();
	public delegate void SendTextDelegate(IntPtr hWnd, string text);
	public delegate bool SelectBookmarkDelegate(BookmarkMatchOptions bookmarkMatchOptions);
	public delegate StartProcessResult OnLaunchUrlAction(string urlPath);
	public delegate int? WindowCoOrdinateDelegate(IntPtr hWnd);
	/// <summary>
	/// Called to kill the existing running script and have it morph into a new
	/// Script processing an existing already launched program.
	/// </summary>
	public delegate void MorphRunningScriptDelegate(int processId, DesktopBookmarkModel launchedBookmarkModel);
	public delegate bool OnInteractiveSelectBookmarkDelegate(
		InteractiveSelectBookmarkOptions options,
		string restrictTo,
		string messageToUser,
		bool allowBackgroundWindow);
	readonly ILogger _logger;
	// ReSharper disable once InconsistentNaming
	public DesktopDslExecutionContext? ExecutionContext {
		// The `as` cast yields null if the base context was replaced by one of another type, so
		// callers must handle null.
		get => base.ExecutionContext as DesktopDslExecutionContext;
		set => base.ExecutionContext = value;
	}
	/// <summary>
	/// The parameterless form logs through a NullLogger.
	/// </summary>
	public DesktopDslBridge() : this(new NullLogger()) { }
	public DesktopDslBridge(ILogger logger) {
		_logger = logger;
		// _logger is assigned first so the context receives the same logger the bridge uses.
		ExecutionContext = new DesktopDslExecutionContext(this, _logger);
	}

	public event OnLogAction?	OnLogInfo;
	public event OnLogAction?	OnLogError;
	public event OnAlertAction?	OnAlertInfo;
	public event OnAlertAction?	OnAlertError;
	public event OnStartProcessAction? OnStartProcess;
	public event WaitProcessAction? OnWaitProcess;
	public event BringToForegroundAction? OnBringToForeground;
	public event SendKeysDelegate? OnSendKeys;
	public event TextInOutDelegate? OnSendKeysConstant;
	public event TextInOutDelegate? OnKnownKey;
	public event ControlSelectDelegate? OnSelectControl;
	public event MouseEventDelegate? OnLeftClick;
	public event Action? OnFetchCredentials;
	public event ReturnStringDelegate? OnNewPassword;
	public event SendTextDelegate? OnSendText;
	public event SelectBookmarkDelegate? OnSelectBookmarks;
	public event OnLaunchUrlAction? OnLaunchUrl;
	public event OnInteractiveSelectBookmarkDelegate? OnInteractiveSelectBookmark;
	public event Action? OnSaveChanges;

	public void FireOnAlertInfo(string message, string caption)
	=> OnAlertInfo?.Invoke(message,caption);
	public void FireOnAlertError(string message, string caption)
	=> OnAlertError?.Invoke(message, caption);
	public void FireOnLogInfo(string message)
	=> OnLogInfo?.Invoke(message);
	public void FireOnLogError(string message)
	=> OnLogError?.Invoke(message);
	// ReSharper disable once TooManyArguments
	public StartProcessResult? FireOnStartProcess(
		string executableName,
		string arguments,
		string workingDirectory,
		int timeout) {
		// Returns null when nothing subscribes to OnStartProcess, so callers must treat null as
		// "not started by anyone".
		return OnStartProcess?.Invoke(executableName,arguments, workingDirectory, timeout);
	}
	// ReSharper disable once TooManyArguments
	public Process? FireWaitProcess(ProcessMatchOptions matchOptions, bool isMainScriptProcess) {
		// A null result covers both "no subscriber" and a handler that found no matching process.
		return OnWaitProcess?.Invoke(matchOptions, isMainScriptProcess);
	}
	// ReSharper disable once TooManyArguments
	public StartProcessResult? FireOnLaunchUrl(string urlPath) {
		return OnLaunchUrl?.Invoke(urlPath);
	}
	/// <summary>
	/// The string the handler returns is discarded; only the constant and known-key variants pass
	/// their handler's text back.
	/// </summary>
	public void FireOnSendKeys(String sendTextString, bool anyWindow) => OnSendKeys?.Invoke(sendTextString, anyWindow);
	public string? FireOnSendKeysConstant(String rawTextToSend) => OnSendKeysConstant?.Invoke(rawTextToSend);
	public string? FireOnKnownKey(String knownKeyText) => OnKnownKey?.Invoke(knownKeyText);
	/// <summary>
	/// Without a subscriber the selection is reported as failed (false) rather than null.
	/// </summary>
	public bool FireOnSelectControl(ControlSelectOptions selectOptions,IntPtr hWndWindowToSearch)
		=> OnSelectControl?.Invoke(selectOptions,hWndWindowToSearch) ?? false;
	public void FireOnLeftClick(int x, int y) => OnLeftClick?.Invoke(x, y);
	public void FireOnSendText(IntPtr hWnd, string text) => OnSendText?.Invoke(hWnd, text);
	public string? FireOnNewPassword() {
		return OnNewPassword?.Invoke();
	}
	public bool FireOnSelectBookmarks(BookmarkMatchOptions bookmarkMatchOptions) {
		// Returns false when no handler is attached, the same result as a handler that matched
		// nothing.
		return OnSelectBookmarks?.Invoke(bookmarkMatchOptions) ?? false;
	}
	// ReSharper disable once TooManyArguments
	internal bool FireOnUseManualPopup(InteractiveSelectBookmarkOptions options, string restrictTo,
		string messageToUser, bool ignoreForeground) {
		// The ignoreForeground argument is passed in the handler's allowBackgroundWindow position.
		return OnInteractiveSelectBookmark?.Invoke(options, restrictTo, messageToUser, ignoreForeground) ?? false;
	}
	public void FireOnCheckAndFetchCredentials() {
		// The `!` operators assume a context and current bookmark exist; either being null throws.
		// The `== true` test treats a null CredentialsRequired as not required. Example:
		// CredentialsRequired true, Username "bob", Password "   " prompts the user, because
		// whitespace counts as missing. The `|` operator evaluates both checks, but the outcome
		// matches `||`.
		if (ExecutionContext!.CurrentBookmarkModel!.CredentialsRequired == true &&
			(string.IsNullOrWhiteSpace(ExecutionContext.CurrentBookmarkModel!.Username) |
			 string.IsNullOrWhiteSpace(ExecutionContext.CurrentBookmarkModel!.Password))) {
			_logger.Info("Username or password missing - prompting user for it");
			// The handler is expected to fill the credentials in; nothing here re-checks them
			// afterwards.
			OnFetchCredentials?.Invoke();
		}
	}
	public void FireOnBringToForeground(BringToForegroundOptions options) {
		OnBringToForeground?.Invoke(options);
	}
	public void FireSaveChanges() {
		// Does nothing when no host has subscribed.
		OnSaveChanges?.Invoke();
	}
}
