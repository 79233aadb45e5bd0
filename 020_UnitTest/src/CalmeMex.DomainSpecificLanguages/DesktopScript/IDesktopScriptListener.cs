namespace CalmeMex.DomainSpecificLanguages.DesktopScript {
	using Antlr4.Runtime.Misc;
	using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;

	/// <summary>
	/// This interface defines a complete listener for a parse tree produced by
	/// <see cref="DesktopScriptParser"/>.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
	[System.CLSCompliant(false)]
	public interface IDesktopScriptListener : IParseTreeListener {
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.whenWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWhenWindow([NotNull] DesktopScriptParser.WhenWindowContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.whenWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWhenWindow([NotNull] DesktopScriptParser.WhenWindowContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.waitProcess"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWaitProcess([NotNull] DesktopScriptParser.WaitProcessContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.waitProcess"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWaitProcess([NotNull] DesktopScriptParser.WaitProcessContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.wait"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWait([NotNull] DesktopScriptParser.WaitContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.wait"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWait([NotNull] DesktopScriptParser.WaitContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.controlSelect"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterControlSelect([NotNull] DesktopScriptParser.ControlSelectContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.controlSelect"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitControlSelect([NotNull] DesktopScriptParser.ControlSelectContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.launchUrl"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLaunchUrl([NotNull] DesktopScriptParser.LaunchUrlContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.launchUrl"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLaunchUrl([NotNull] DesktopScriptParser.LaunchUrlContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.logInfo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLogInfo([NotNull] DesktopScriptParser.LogInfoContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.logInfo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLogInfo([NotNull] DesktopScriptParser.LogInfoContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.logError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLogError([NotNull] DesktopScriptParser.LogErrorContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.logError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLogError([NotNull] DesktopScriptParser.LogErrorContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.interactiveSelectBookmark"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterInteractiveSelectBookmark([NotNull] DesktopScriptParser.InteractiveSelectBookmarkContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.interactiveSelectBookmark"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitInteractiveSelectBookmark([NotNull] DesktopScriptParser.InteractiveSelectBookmarkContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.leftClick"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLeftClick([NotNull] DesktopScriptParser.LeftClickContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.leftClick"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLeftClick([NotNull] DesktopScriptParser.LeftClickContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.startProcess"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStartProcess([NotNull] DesktopScriptParser.StartProcessContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.startProcess"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStartProcess([NotNull] DesktopScriptParser.StartProcessContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.integer"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterInteger([NotNull] DesktopScriptParser.IntegerContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.integer"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitInteger([NotNull] DesktopScriptParser.IntegerContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.whenVaultLaunch"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWhenVaultLaunch([NotNull] DesktopScriptParser.WhenVaultLaunchContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.whenVaultLaunch"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWhenVaultLaunch([NotNull] DesktopScriptParser.WhenVaultLaunchContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.onError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterOnError([NotNull] DesktopScriptParser.OnErrorContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.onError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitOnError([NotNull] DesktopScriptParser.OnErrorContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForeground"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBringToForeground([NotNull] DesktopScriptParser.BringToForegroundContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForeground"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBringToForeground([NotNull] DesktopScriptParser.BringToForegroundContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.sendKeys"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendKeys([NotNull] DesktopScriptParser.SendKeysContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.sendKeys"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendKeys([NotNull] DesktopScriptParser.SendKeysContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.unSelect"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterUnSelect([NotNull] DesktopScriptParser.UnSelectContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.unSelect"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitUnSelect([NotNull] DesktopScriptParser.UnSelectContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.selectControl"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSelectControl([NotNull] DesktopScriptParser.SelectControlContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.selectControl"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSelectControl([NotNull] DesktopScriptParser.SelectControlContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.saveChanges"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSaveChanges([NotNull] DesktopScriptParser.SaveChangesContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.saveChanges"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSaveChanges([NotNull] DesktopScriptParser.SaveChangesContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.selectBookmark"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSelectBookmark([NotNull] DesktopScriptParser.SelectBookmarkContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.selectBookmark"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSelectBookmark([NotNull] DesktopScriptParser.SelectBookmarkContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.alertInfo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAlertInfo([NotNull] DesktopScriptParser.AlertInfoContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.alertInfo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAlertInfo([NotNull] DesktopScriptParser.AlertInfoContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.alertError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAlertError([NotNull] DesktopScriptParser.AlertErrorContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.alertError"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAlertError([NotNull] DesktopScriptParser.AlertErrorContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.sendText"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendText([NotNull] DesktopScriptParser.SendTextContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.sendText"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendText([NotNull] DesktopScriptParser.SendTextContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.script"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterScript([NotNull] DesktopScriptParser.ScriptContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.script"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitScript([NotNull] DesktopScriptParser.ScriptContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.statementBlock"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStatementBlock([NotNull] DesktopScriptParser.StatementBlockContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.statementBlock"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStatementBlock([NotNull] DesktopScriptParser.StatementBlockContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStatement([NotNull] DesktopScriptParser.StatementContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.statement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStatement([NotNull] DesktopScriptParser.StatementContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.conditionalStatementBlock"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterConditionalStatementBlock([NotNull] DesktopScriptParser.ConditionalStatementBlockContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.conditionalStatementBlock"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitConditionalStatementBlock([NotNull] DesktopScriptParser.ConditionalStatementBlockContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.conditionalStatement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterConditionalStatement([NotNull] DesktopScriptParser.ConditionalStatementContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.conditionalStatement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitConditionalStatement([NotNull] DesktopScriptParser.ConditionalStatementContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.onErrorDirective"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterOnErrorDirective([NotNull] DesktopScriptParser.OnErrorDirectiveContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.onErrorDirective"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitOnErrorDirective([NotNull] DesktopScriptParser.OnErrorDirectiveContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.waitStatement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWaitStatement([NotNull] DesktopScriptParser.WaitStatementContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.waitStatement"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWaitStatement([NotNull] DesktopScriptParser.WaitStatementContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.startProcessFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStartProcessFunction([NotNull] DesktopScriptParser.StartProcessFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.startProcessFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStartProcessFunction([NotNull] DesktopScriptParser.StartProcessFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.singleInstance"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSingleInstance([NotNull] DesktopScriptParser.SingleInstanceContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.singleInstance"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSingleInstance([NotNull] DesktopScriptParser.SingleInstanceContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.morphs"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMorphs([NotNull] DesktopScriptParser.MorphsContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.morphs"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMorphs([NotNull] DesktopScriptParser.MorphsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.waitProcessFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWaitProcessFunction([NotNull] DesktopScriptParser.WaitProcessFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.waitProcessFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWaitProcessFunction([NotNull] DesktopScriptParser.WaitProcessFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.secondary"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSecondary([NotNull] DesktopScriptParser.SecondaryContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.secondary"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSecondary([NotNull] DesktopScriptParser.SecondaryContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForegroundFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBringToForegroundFunction([NotNull] DesktopScriptParser.BringToForegroundFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForegroundFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBringToForegroundFunction([NotNull] DesktopScriptParser.BringToForegroundFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForegroundOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBringToForegroundOptions([NotNull] DesktopScriptParser.BringToForegroundOptionsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bringToForegroundOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBringToForegroundOptions([NotNull] DesktopScriptParser.BringToForegroundOptionsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.processMatchOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterProcessMatchOptions([NotNull] DesktopScriptParser.ProcessMatchOptionsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.processMatchOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitProcessMatchOptions([NotNull] DesktopScriptParser.ProcessMatchOptionsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.selectBookmarkFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSelectBookmarkFunction([NotNull] DesktopScriptParser.SelectBookmarkFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.selectBookmarkFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSelectBookmarkFunction([NotNull] DesktopScriptParser.SelectBookmarkFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkMatchOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBookmarkMatchOptions([NotNull] DesktopScriptParser.BookmarkMatchOptionsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkMatchOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBookmarkMatchOptions([NotNull] DesktopScriptParser.BookmarkMatchOptionsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkControlText"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBookmarkControlText([NotNull] DesktopScriptParser.BookmarkControlTextContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkControlText"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBookmarkControlText([NotNull] DesktopScriptParser.BookmarkControlTextContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.interactiveSelectBookmarkFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterInteractiveSelectBookmarkFunction([NotNull] DesktopScriptParser.InteractiveSelectBookmarkFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.interactiveSelectBookmarkFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitInteractiveSelectBookmarkFunction([NotNull] DesktopScriptParser.InteractiveSelectBookmarkFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.injectUser"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterInjectUser([NotNull] DesktopScriptParser.InjectUserContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.injectUser"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitInjectUser([NotNull] DesktopScriptParser.InjectUserContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.injectPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterInjectPassword([NotNull] DesktopScriptParser.InjectPasswordContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.injectPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitInjectPassword([NotNull] DesktopScriptParser.InjectPasswordContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.selectOnly"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSelectOnly([NotNull] DesktopScriptParser.SelectOnlyContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.selectOnly"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSelectOnly([NotNull] DesktopScriptParser.SelectOnlyContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.restrict"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterRestrict([NotNull] DesktopScriptParser.RestrictContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.restrict"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitRestrict([NotNull] DesktopScriptParser.RestrictContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.restrictTo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterRestrictTo([NotNull] DesktopScriptParser.RestrictToContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.restrictTo"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitRestrictTo([NotNull] DesktopScriptParser.RestrictToContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.messsageToUser"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMesssageToUser([NotNull] DesktopScriptParser.MesssageToUserContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.messsageToUser"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMesssageToUser([NotNull] DesktopScriptParser.MesssageToUserContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.allowBackgroundWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAllowBackgroundWindow([NotNull] DesktopScriptParser.AllowBackgroundWindowContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.allowBackgroundWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAllowBackgroundWindow([NotNull] DesktopScriptParser.AllowBackgroundWindowContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.launchUrlFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLaunchUrlFunction([NotNull] DesktopScriptParser.LaunchUrlFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.launchUrlFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLaunchUrlFunction([NotNull] DesktopScriptParser.LaunchUrlFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.whenVaultLaunchFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWhenVaultLaunchFunction([NotNull] DesktopScriptParser.WhenVaultLaunchFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.whenVaultLaunchFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWhenVaultLaunchFunction([NotNull] DesktopScriptParser.WhenVaultLaunchFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.whenWindowFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWhenWindowFunction([NotNull] DesktopScriptParser.WhenWindowFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.whenWindowFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWhenWindowFunction([NotNull] DesktopScriptParser.WhenWindowFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.selectFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSelectFunction([NotNull] DesktopScriptParser.SelectFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.selectFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSelectFunction([NotNull] DesktopScriptParser.SelectFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.morphedExecutableName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMorphedExecutableName([NotNull] DesktopScriptParser.MorphedExecutableNameContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.morphedExecutableName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMorphedExecutableName([NotNull] DesktopScriptParser.MorphedExecutableNameContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.executableName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterExecutableName([NotNull] DesktopScriptParser.ExecutableNameContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.executableName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitExecutableName([NotNull] DesktopScriptParser.ExecutableNameContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.browserTarget"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBrowserTarget([NotNull] DesktopScriptParser.BrowserTargetContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.browserTarget"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBrowserTarget([NotNull] DesktopScriptParser.BrowserTargetContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.commandArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterCommandArgument([NotNull] DesktopScriptParser.CommandArgumentContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.commandArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitCommandArgument([NotNull] DesktopScriptParser.CommandArgumentContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.advancedCommandArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAdvancedCommandArgument([NotNull] DesktopScriptParser.AdvancedCommandArgumentContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.advancedCommandArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAdvancedCommandArgument([NotNull] DesktopScriptParser.AdvancedCommandArgumentContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.startIn"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStartIn([NotNull] DesktopScriptParser.StartInContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.startIn"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStartIn([NotNull] DesktopScriptParser.StartInContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.runtimeValueSource"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterRuntimeValueSource([NotNull] DesktopScriptParser.RuntimeValueSourceContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.runtimeValueSource"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitRuntimeValueSource([NotNull] DesktopScriptParser.RuntimeValueSourceContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.windowCaption"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWindowCaption([NotNull] DesktopScriptParser.WindowCaptionContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.windowCaption"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWindowCaption([NotNull] DesktopScriptParser.WindowCaptionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraints"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWindowSizeConstraints([NotNull] DesktopScriptParser.WindowSizeConstraintsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraints"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWindowSizeConstraints([NotNull] DesktopScriptParser.WindowSizeConstraintsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraint"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWindowSizeConstraint([NotNull] DesktopScriptParser.WindowSizeConstraintContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraint"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWindowSizeConstraint([NotNull] DesktopScriptParser.WindowSizeConstraintContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraintQualifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWindowSizeConstraintQualifier([NotNull] DesktopScriptParser.WindowSizeConstraintQualifierContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.windowSizeConstraintQualifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWindowSizeConstraintQualifier([NotNull] DesktopScriptParser.WindowSizeConstraintQualifierContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.poll"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterPoll([NotNull] DesktopScriptParser.PollContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.poll"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitPoll([NotNull] DesktopScriptParser.PollContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.firstTime"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterFirstTime([NotNull] DesktopScriptParser.FirstTimeContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.firstTime"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitFirstTime([NotNull] DesktopScriptParser.FirstTimeContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.everyTime"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterEveryTime([NotNull] DesktopScriptParser.EveryTimeContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.everyTime"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitEveryTime([NotNull] DesktopScriptParser.EveryTimeContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.timeoutMilliseconds"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterTimeoutMilliseconds([NotNull] DesktopScriptParser.TimeoutMillisecondsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.timeoutMilliseconds"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitTimeoutMilliseconds([NotNull] DesktopScriptParser.TimeoutMillisecondsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.controlSelectOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterControlSelectOptions([NotNull] DesktopScriptParser.ControlSelectOptionsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.controlSelectOptions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitControlSelectOptions([NotNull] DesktopScriptParser.ControlSelectOptionsContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.controlClass"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterControlClass([NotNull] DesktopScriptParser.ControlClassContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.controlClass"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitControlClass([NotNull] DesktopScriptParser.ControlClassContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.stringMatch"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStringMatch([NotNull] DesktopScriptParser.StringMatchContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.stringMatch"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStringMatch([NotNull] DesktopScriptParser.StringMatchContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.controlContentPattern"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterControlContentPattern([NotNull] DesktopScriptParser.ControlContentPatternContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.controlContentPattern"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitControlContentPattern([NotNull] DesktopScriptParser.ControlContentPatternContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.index"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterIndex([NotNull] DesktopScriptParser.IndexContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.index"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitIndex([NotNull] DesktopScriptParser.IndexContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.controlId"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterControlId([NotNull] DesktopScriptParser.ControlIdContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.controlId"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitControlId([NotNull] DesktopScriptParser.ControlIdContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.loggingProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLoggingProcedure([NotNull] DesktopScriptParser.LoggingProcedureContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.loggingProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLoggingProcedure([NotNull] DesktopScriptParser.LoggingProcedureContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.logProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLogProcedure([NotNull] DesktopScriptParser.LogProcedureContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.logProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLogProcedure([NotNull] DesktopScriptParser.LogProcedureContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.alertProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAlertProcedure([NotNull] DesktopScriptParser.AlertProcedureContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.alertProcedure"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAlertProcedure([NotNull] DesktopScriptParser.AlertProcedureContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.alertMessage"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAlertMessage([NotNull] DesktopScriptParser.AlertMessageContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.alertMessage"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAlertMessage([NotNull] DesktopScriptParser.AlertMessageContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.alertCaption"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAlertCaption([NotNull] DesktopScriptParser.AlertCaptionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.alertCaption"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAlertCaption([NotNull] DesktopScriptParser.AlertCaptionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.concatenatedStringParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterConcatenatedStringParameter([NotNull] DesktopScriptParser.ConcatenatedStringParameterContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.concatenatedStringParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitConcatenatedStringParameter([NotNull] DesktopScriptParser.ConcatenatedStringParameterContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.stringParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStringParameter([NotNull] DesktopScriptParser.StringParameterContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.stringParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStringParameter([NotNull] DesktopScriptParser.StringParameterContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.constant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterConstant([NotNull] DesktopScriptParser.ConstantContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.constant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitConstant([NotNull] DesktopScriptParser.ConstantContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.unsignedInteger"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterUnsignedInteger([NotNull] DesktopScriptParser.UnsignedIntegerContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.unsignedInteger"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitUnsignedInteger([NotNull] DesktopScriptParser.UnsignedIntegerContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.stringConstant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStringConstant([NotNull] DesktopScriptParser.StringConstantContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.stringConstant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStringConstant([NotNull] DesktopScriptParser.StringConstantContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.mouseFunctions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMouseFunctions([NotNull] DesktopScriptParser.MouseFunctionsContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.mouseFunctions"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMouseFunctions([NotNull] DesktopScriptParser.MouseFunctionsContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.mouseX"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMouseX([NotNull] DesktopScriptParser.MouseXContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.mouseX"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMouseX([NotNull] DesktopScriptParser.MouseXContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.horizontalMiddle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterHorizontalMiddle([NotNull] DesktopScriptParser.HorizontalMiddleContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.horizontalMiddle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitHorizontalMiddle([NotNull] DesktopScriptParser.HorizontalMiddleContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.mouseY"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterMouseY([NotNull] DesktopScriptParser.MouseYContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.mouseY"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitMouseY([NotNull] DesktopScriptParser.MouseYContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.verticalMiddle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterVerticalMiddle([NotNull] DesktopScriptParser.VerticalMiddleContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.verticalMiddle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitVerticalMiddle([NotNull] DesktopScriptParser.VerticalMiddleContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendKeysFunction([NotNull] DesktopScriptParser.SendKeysFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendKeysFunction([NotNull] DesktopScriptParser.SendKeysFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.sendTextFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendTextFunction([NotNull] DesktopScriptParser.SendTextFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.sendTextFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendTextFunction([NotNull] DesktopScriptParser.SendTextFunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.anyWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAnyWindow([NotNull] DesktopScriptParser.AnyWindowContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.anyWindow"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAnyWindow([NotNull] DesktopScriptParser.AnyWindowContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendKeysParameter([NotNull] DesktopScriptParser.SendKeysParameterContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysParameter"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendKeysParameter([NotNull] DesktopScriptParser.SendKeysParameterContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysConstant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendKeysConstant([NotNull] DesktopScriptParser.SendKeysConstantContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysConstant"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendKeysConstant([NotNull] DesktopScriptParser.SendKeysConstantContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSendKeysBookmarkAttribute([NotNull] DesktopScriptParser.SendKeysBookmarkAttributeContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.sendKeysBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSendKeysBookmarkAttribute([NotNull] DesktopScriptParser.SendKeysBookmarkAttributeContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBookmarkAttribute([NotNull] DesktopScriptParser.BookmarkAttributeContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBookmarkAttribute([NotNull] DesktopScriptParser.BookmarkAttributeContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.staticBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStaticBookmarkAttribute([NotNull] DesktopScriptParser.StaticBookmarkAttributeContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.staticBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStaticBookmarkAttribute([NotNull] DesktopScriptParser.StaticBookmarkAttributeContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.dynamicBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterDynamicBookmarkAttribute([NotNull] DesktopScriptParser.DynamicBookmarkAttributeContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.dynamicBookmarkAttribute"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitDynamicBookmarkAttribute([NotNull] DesktopScriptParser.DynamicBookmarkAttributeContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bmAppArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmAppArgument([NotNull] DesktopScriptParser.BmAppArgumentContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bmAppArgument"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmAppArgument([NotNull] DesktopScriptParser.BmAppArgumentContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmAppPath"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmAppPath([NotNull] DesktopScriptParser.BmAppPathContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmAppPath"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmAppPath([NotNull] DesktopScriptParser.BmAppPathContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmUserName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmUserName([NotNull] DesktopScriptParser.BmUserNameContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmUserName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmUserName([NotNull] DesktopScriptParser.BmUserNameContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmPassword([NotNull] DesktopScriptParser.BmPasswordContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmPassword([NotNull] DesktopScriptParser.BmPasswordContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmTitle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmTitle([NotNull] DesktopScriptParser.BmTitleContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmTitle"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmTitle([NotNull] DesktopScriptParser.BmTitleContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmNotes"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmNotes([NotNull] DesktopScriptParser.BmNotesContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmNotes"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmNotes([NotNull] DesktopScriptParser.BmNotesContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmEnc1"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmEnc1([NotNull] DesktopScriptParser.BmEnc1Context context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmEnc1"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmEnc1([NotNull] DesktopScriptParser.BmEnc1Context context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.bmEnc2"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmEnc2([NotNull] DesktopScriptParser.BmEnc2Context context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.bmEnc2"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmEnc2([NotNull] DesktopScriptParser.BmEnc2Context context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bmTemplateName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmTemplateName([NotNull] DesktopScriptParser.BmTemplateNameContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bmTemplateName"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmTemplateName([NotNull] DesktopScriptParser.BmTemplateNameContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bmTemplateDescription"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmTemplateDescription([NotNull] DesktopScriptParser.BmTemplateDescriptionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bmTemplateDescription"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmTemplateDescription([NotNull] DesktopScriptParser.BmTemplateDescriptionContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bmNewPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmNewPassword([NotNull] DesktopScriptParser.BmNewPasswordContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bmNewPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmNewPassword([NotNull] DesktopScriptParser.BmNewPasswordContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.bmOldPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterBmOldPassword([NotNull] DesktopScriptParser.BmOldPasswordContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.bmOldPassword"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitBmOldPassword([NotNull] DesktopScriptParser.BmOldPasswordContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.modifierCombination"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterModifierCombination([NotNull] DesktopScriptParser.ModifierCombinationContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.modifierCombination"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitModifierCombination([NotNull] DesktopScriptParser.ModifierCombinationContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.charModifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterCharModifier([NotNull] DesktopScriptParser.CharModifierContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.charModifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitCharModifier([NotNull] DesktopScriptParser.CharModifierContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.plusPrefixChar"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterPlusPrefixChar([NotNull] DesktopScriptParser.PlusPrefixCharContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.plusPrefixChar"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitPlusPrefixChar([NotNull] DesktopScriptParser.PlusPrefixCharContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.plusPrefixCharModifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterPlusPrefixCharModifier([NotNull] DesktopScriptParser.PlusPrefixCharModifierContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.plusPrefixCharModifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitPlusPrefixCharModifier([NotNull] DesktopScriptParser.PlusPrefixCharModifierContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="DesktopScriptParser.knownKey"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterKnownKey([NotNull] DesktopScriptParser.KnownKeyContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="DesktopScriptParser.knownKey"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitKnownKey([NotNull] DesktopScriptParser.KnownKeyContext context);
		/// <summary>
		/// Enter a parse tree produced by
		/// <see cref="DesktopScriptParser.saveChangesFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterSaveChangesFunction([NotNull] DesktopScriptParser.SaveChangesFunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by
		/// <see cref="DesktopScriptParser.saveChangesFunction"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitSaveChangesFunction([NotNull] DesktopScriptParser.SaveChangesFunctionContext context);
	}
} // namespace CalmeMex.DomainSpecificLanguages.DesktopScript
