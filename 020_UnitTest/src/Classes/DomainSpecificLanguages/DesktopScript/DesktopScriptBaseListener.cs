namespace CalmeMex.DomainSpecificLanguages.DesktopScript
{
	using System;
	using Antlr4.Runtime.Misc;
	using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
	using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;

	/// <summary>
	/// This class provides an empty implementation of <see cref="IDesktopScriptListener"/>,
	/// which can be extended to create a listener which only needs to handle a subset
	/// of the available methods.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
	[CLSCompliant(false)]
	public class DesktopScriptBaseListener : IDesktopScriptListener
	{
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.whenWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWhenWindow([NotNull] DesktopScriptParser.WhenWindowContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.whenWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWhenWindow([NotNull] DesktopScriptParser.WhenWindowContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.waitProcess"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWaitProcess([NotNull] DesktopScriptParser.WaitProcessContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.waitProcess"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWaitProcess([NotNull] DesktopScriptParser.WaitProcessContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.wait"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWait([NotNull] DesktopScriptParser.WaitContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.wait"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWait([NotNull] DesktopScriptParser.WaitContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.controlSelect"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterControlSelect([NotNull] DesktopScriptParser.ControlSelectContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.controlSelect"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitControlSelect([NotNull] DesktopScriptParser.ControlSelectContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.launchUrl"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLaunchUrl([NotNull] DesktopScriptParser.LaunchUrlContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.launchUrl"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLaunchUrl([NotNull] DesktopScriptParser.LaunchUrlContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.logInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogInfo([NotNull] DesktopScriptParser.LogInfoContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.logInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogInfo([NotNull] DesktopScriptParser.LogInfoContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.logError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogError([NotNull] DesktopScriptParser.LogErrorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.logError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogError([NotNull] DesktopScriptParser.LogErrorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.interactiveSelectBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInteractiveSelectBookmark([NotNull] DesktopScriptParser.InteractiveSelectBookmarkContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.interactiveSelectBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInteractiveSelectBookmark([NotNull] DesktopScriptParser.InteractiveSelectBookmarkContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.leftClick"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLeftClick([NotNull] DesktopScriptParser.LeftClickContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.leftClick"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLeftClick([NotNull] DesktopScriptParser.LeftClickContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.startProcess"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStartProcess([NotNull] DesktopScriptParser.StartProcessContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.startProcess"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStartProcess([NotNull] DesktopScriptParser.StartProcessContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.integer"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInteger([NotNull] DesktopScriptParser.IntegerContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.integer"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInteger([NotNull] DesktopScriptParser.IntegerContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.whenVaultLaunch"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWhenVaultLaunch([NotNull] DesktopScriptParser.WhenVaultLaunchContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.whenVaultLaunch"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWhenVaultLaunch([NotNull] DesktopScriptParser.WhenVaultLaunchContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.onError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterOnError([NotNull] DesktopScriptParser.OnErrorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.onError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitOnError([NotNull] DesktopScriptParser.OnErrorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForeground"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBringToForeground([NotNull] DesktopScriptParser.BringToForegroundContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForeground"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBringToForeground([NotNull] DesktopScriptParser.BringToForegroundContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeys"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendKeys([NotNull] DesktopScriptParser.SendKeysContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeys"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendKeys([NotNull] DesktopScriptParser.SendKeysContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.unSelect"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterUnSelect([NotNull] DesktopScriptParser.UnSelectContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.unSelect"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitUnSelect([NotNull] DesktopScriptParser.UnSelectContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.selectControl"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSelectControl([NotNull] DesktopScriptParser.SelectControlContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.selectControl"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSelectControl([NotNull] DesktopScriptParser.SelectControlContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.saveChanges"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSaveChanges([NotNull] DesktopScriptParser.SaveChangesContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.saveChanges"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSaveChanges([NotNull] DesktopScriptParser.SaveChangesContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.selectBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSelectBookmark([NotNull] DesktopScriptParser.SelectBookmarkContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.selectBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSelectBookmark([NotNull] DesktopScriptParser.SelectBookmarkContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.alertInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertInfo([NotNull] DesktopScriptParser.AlertInfoContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.alertInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertInfo([NotNull] DesktopScriptParser.AlertInfoContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.alertError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertError([NotNull] DesktopScriptParser.AlertErrorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.alertError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertError([NotNull] DesktopScriptParser.AlertErrorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendText([NotNull] DesktopScriptParser.SendTextContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendText([NotNull] DesktopScriptParser.SendTextContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.script"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterScript([NotNull] DesktopScriptParser.ScriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.script"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitScript([NotNull] DesktopScriptParser.ScriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.statementBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStatementBlock([NotNull] DesktopScriptParser.StatementBlockContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.statementBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStatementBlock([NotNull] DesktopScriptParser.StatementBlockContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.statement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStatement([NotNull] DesktopScriptParser.StatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.statement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStatement([NotNull] DesktopScriptParser.StatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.conditionalStatementBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConditionalStatementBlock([NotNull] DesktopScriptParser.ConditionalStatementBlockContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.conditionalStatementBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConditionalStatementBlock([NotNull] DesktopScriptParser.ConditionalStatementBlockContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.conditionalStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConditionalStatement([NotNull] DesktopScriptParser.ConditionalStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.conditionalStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConditionalStatement([NotNull] DesktopScriptParser.ConditionalStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.onErrorDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterOnErrorDirective([NotNull] DesktopScriptParser.OnErrorDirectiveContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.onErrorDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitOnErrorDirective([NotNull] DesktopScriptParser.OnErrorDirectiveContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.waitStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWaitStatement([NotNull] DesktopScriptParser.WaitStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.waitStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWaitStatement([NotNull] DesktopScriptParser.WaitStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.startProcessFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStartProcessFunction([NotNull] DesktopScriptParser.StartProcessFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.startProcessFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStartProcessFunction([NotNull] DesktopScriptParser.StartProcessFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.singleInstance"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSingleInstance([NotNull] DesktopScriptParser.SingleInstanceContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.singleInstance"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSingleInstance([NotNull] DesktopScriptParser.SingleInstanceContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.morphs"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMorphs([NotNull] DesktopScriptParser.MorphsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.morphs"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMorphs([NotNull] DesktopScriptParser.MorphsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.waitProcessFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWaitProcessFunction([NotNull] DesktopScriptParser.WaitProcessFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.waitProcessFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWaitProcessFunction([NotNull] DesktopScriptParser.WaitProcessFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.secondary"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSecondary([NotNull] DesktopScriptParser.SecondaryContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.secondary"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSecondary([NotNull] DesktopScriptParser.SecondaryContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForegroundFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBringToForegroundFunction([NotNull] DesktopScriptParser.BringToForegroundFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForegroundFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBringToForegroundFunction([NotNull] DesktopScriptParser.BringToForegroundFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForegroundOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBringToForegroundOptions([NotNull] DesktopScriptParser.BringToForegroundOptionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bringToForegroundOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBringToForegroundOptions([NotNull] DesktopScriptParser.BringToForegroundOptionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.processMatchOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterProcessMatchOptions([NotNull] DesktopScriptParser.ProcessMatchOptionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.processMatchOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitProcessMatchOptions([NotNull] DesktopScriptParser.ProcessMatchOptionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.selectBookmarkFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSelectBookmarkFunction([NotNull] DesktopScriptParser.SelectBookmarkFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.selectBookmarkFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSelectBookmarkFunction([NotNull] DesktopScriptParser.SelectBookmarkFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkMatchOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBookmarkMatchOptions([NotNull] DesktopScriptParser.BookmarkMatchOptionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkMatchOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBookmarkMatchOptions([NotNull] DesktopScriptParser.BookmarkMatchOptionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkControlText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBookmarkControlText([NotNull] DesktopScriptParser.BookmarkControlTextContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkControlText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBookmarkControlText([NotNull] DesktopScriptParser.BookmarkControlTextContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.interactiveSelectBookmarkFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInteractiveSelectBookmarkFunction([NotNull] DesktopScriptParser.InteractiveSelectBookmarkFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.interactiveSelectBookmarkFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInteractiveSelectBookmarkFunction([NotNull] DesktopScriptParser.InteractiveSelectBookmarkFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.injectUser"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInjectUser([NotNull] DesktopScriptParser.InjectUserContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.injectUser"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInjectUser([NotNull] DesktopScriptParser.InjectUserContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.injectPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInjectPassword([NotNull] DesktopScriptParser.InjectPasswordContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.injectPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInjectPassword([NotNull] DesktopScriptParser.InjectPasswordContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.selectOnly"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSelectOnly([NotNull] DesktopScriptParser.SelectOnlyContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.selectOnly"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSelectOnly([NotNull] DesktopScriptParser.SelectOnlyContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.restrict"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRestrict([NotNull] DesktopScriptParser.RestrictContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.restrict"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRestrict([NotNull] DesktopScriptParser.RestrictContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.restrictTo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRestrictTo([NotNull] DesktopScriptParser.RestrictToContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.restrictTo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRestrictTo([NotNull] DesktopScriptParser.RestrictToContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.messsageToUser"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMesssageToUser([NotNull] DesktopScriptParser.MesssageToUserContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.messsageToUser"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMesssageToUser([NotNull] DesktopScriptParser.MesssageToUserContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.allowBackgroundWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAllowBackgroundWindow([NotNull] DesktopScriptParser.AllowBackgroundWindowContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.allowBackgroundWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAllowBackgroundWindow([NotNull] DesktopScriptParser.AllowBackgroundWindowContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.launchUrlFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLaunchUrlFunction([NotNull] DesktopScriptParser.LaunchUrlFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.launchUrlFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLaunchUrlFunction([NotNull] DesktopScriptParser.LaunchUrlFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.whenVaultLaunchFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWhenVaultLaunchFunction([NotNull] DesktopScriptParser.WhenVaultLaunchFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.whenVaultLaunchFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWhenVaultLaunchFunction([NotNull] DesktopScriptParser.WhenVaultLaunchFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.whenWindowFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWhenWindowFunction([NotNull] DesktopScriptParser.WhenWindowFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.whenWindowFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWhenWindowFunction([NotNull] DesktopScriptParser.WhenWindowFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.selectFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSelectFunction([NotNull] DesktopScriptParser.SelectFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.selectFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSelectFunction([NotNull] DesktopScriptParser.SelectFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.morphedExecutableName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMorphedExecutableName([NotNull] DesktopScriptParser.MorphedExecutableNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.morphedExecutableName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMorphedExecutableName([NotNull] DesktopScriptParser.MorphedExecutableNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.executableName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterExecutableName([NotNull] DesktopScriptParser.ExecutableNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.executableName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitExecutableName([NotNull] DesktopScriptParser.ExecutableNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.browserTarget"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBrowserTarget([NotNull] DesktopScriptParser.BrowserTargetContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.browserTarget"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBrowserTarget([NotNull] DesktopScriptParser.BrowserTargetContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.commandArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterCommandArgument([NotNull] DesktopScriptParser.CommandArgumentContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.commandArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitCommandArgument([NotNull] DesktopScriptParser.CommandArgumentContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.advancedCommandArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAdvancedCommandArgument([NotNull] DesktopScriptParser.AdvancedCommandArgumentContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.advancedCommandArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAdvancedCommandArgument([NotNull] DesktopScriptParser.AdvancedCommandArgumentContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.startIn"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStartIn([NotNull] DesktopScriptParser.StartInContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.startIn"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStartIn([NotNull] DesktopScriptParser.StartInContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.runtimeValueSource"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRuntimeValueSource([NotNull] DesktopScriptParser.RuntimeValueSourceContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.runtimeValueSource"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRuntimeValueSource([NotNull] DesktopScriptParser.RuntimeValueSourceContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.windowCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWindowCaption([NotNull] DesktopScriptParser.WindowCaptionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.windowCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWindowCaption([NotNull] DesktopScriptParser.WindowCaptionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraints"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWindowSizeConstraints([NotNull] DesktopScriptParser.WindowSizeConstraintsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraints"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWindowSizeConstraints([NotNull] DesktopScriptParser.WindowSizeConstraintsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraint"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWindowSizeConstraint([NotNull] DesktopScriptParser.WindowSizeConstraintContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraint"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWindowSizeConstraint([NotNull] DesktopScriptParser.WindowSizeConstraintContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraintQualifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWindowSizeConstraintQualifier([NotNull] DesktopScriptParser.WindowSizeConstraintQualifierContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.windowSizeConstraintQualifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWindowSizeConstraintQualifier([NotNull] DesktopScriptParser.WindowSizeConstraintQualifierContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.poll"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterPoll([NotNull] DesktopScriptParser.PollContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.poll"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitPoll([NotNull] DesktopScriptParser.PollContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.firstTime"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFirstTime([NotNull] DesktopScriptParser.FirstTimeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.firstTime"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFirstTime([NotNull] DesktopScriptParser.FirstTimeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.everyTime"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterEveryTime([NotNull] DesktopScriptParser.EveryTimeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.everyTime"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitEveryTime([NotNull] DesktopScriptParser.EveryTimeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.timeoutMilliseconds"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTimeoutMilliseconds([NotNull] DesktopScriptParser.TimeoutMillisecondsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.timeoutMilliseconds"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTimeoutMilliseconds([NotNull] DesktopScriptParser.TimeoutMillisecondsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.controlSelectOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterControlSelectOptions([NotNull] DesktopScriptParser.ControlSelectOptionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.controlSelectOptions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitControlSelectOptions([NotNull] DesktopScriptParser.ControlSelectOptionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.controlClass"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterControlClass([NotNull] DesktopScriptParser.ControlClassContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.controlClass"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitControlClass([NotNull] DesktopScriptParser.ControlClassContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.stringMatch"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStringMatch([NotNull] DesktopScriptParser.StringMatchContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.stringMatch"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStringMatch([NotNull] DesktopScriptParser.StringMatchContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.controlContentPattern"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterControlContentPattern([NotNull] DesktopScriptParser.ControlContentPatternContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.controlContentPattern"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitControlContentPattern([NotNull] DesktopScriptParser.ControlContentPatternContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.index"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterIndex([NotNull] DesktopScriptParser.IndexContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.index"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitIndex([NotNull] DesktopScriptParser.IndexContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.controlId"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterControlId([NotNull] DesktopScriptParser.ControlIdContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.controlId"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitControlId([NotNull] DesktopScriptParser.ControlIdContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.loggingProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLoggingProcedure([NotNull] DesktopScriptParser.LoggingProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.loggingProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLoggingProcedure([NotNull] DesktopScriptParser.LoggingProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.logProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogProcedure([NotNull] DesktopScriptParser.LogProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.logProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogProcedure([NotNull] DesktopScriptParser.LogProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.alertProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertProcedure([NotNull] DesktopScriptParser.AlertProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.alertProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertProcedure([NotNull] DesktopScriptParser.AlertProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.alertMessage"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertMessage([NotNull] DesktopScriptParser.AlertMessageContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.alertMessage"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertMessage([NotNull] DesktopScriptParser.AlertMessageContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.alertCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertCaption([NotNull] DesktopScriptParser.AlertCaptionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.alertCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertCaption([NotNull] DesktopScriptParser.AlertCaptionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.concatenatedStringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConcatenatedStringParameter([NotNull] DesktopScriptParser.ConcatenatedStringParameterContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.concatenatedStringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConcatenatedStringParameter([NotNull] DesktopScriptParser.ConcatenatedStringParameterContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.stringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStringParameter([NotNull] DesktopScriptParser.StringParameterContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.stringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStringParameter([NotNull] DesktopScriptParser.StringParameterContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.constant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConstant([NotNull] DesktopScriptParser.ConstantContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.constant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConstant([NotNull] DesktopScriptParser.ConstantContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.unsignedInteger"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterUnsignedInteger([NotNull] DesktopScriptParser.UnsignedIntegerContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.unsignedInteger"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitUnsignedInteger([NotNull] DesktopScriptParser.UnsignedIntegerContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.stringConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStringConstant([NotNull] DesktopScriptParser.StringConstantContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.stringConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStringConstant([NotNull] DesktopScriptParser.StringConstantContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMouseFunctions([NotNull] DesktopScriptParser.MouseFunctionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMouseFunctions([NotNull] DesktopScriptParser.MouseFunctionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseX"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMouseX([NotNull] DesktopScriptParser.MouseXContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseX"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMouseX([NotNull] DesktopScriptParser.MouseXContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.horizontalMiddle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterHorizontalMiddle([NotNull] DesktopScriptParser.HorizontalMiddleContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.horizontalMiddle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitHorizontalMiddle([NotNull] DesktopScriptParser.HorizontalMiddleContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseY"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterMouseY([NotNull] DesktopScriptParser.MouseYContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.mouseY"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitMouseY([NotNull] DesktopScriptParser.MouseYContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.verticalMiddle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterVerticalMiddle([NotNull] DesktopScriptParser.VerticalMiddleContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.verticalMiddle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitVerticalMiddle([NotNull] DesktopScriptParser.VerticalMiddleContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendKeysFunction([NotNull] DesktopScriptParser.SendKeysFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendKeysFunction([NotNull] DesktopScriptParser.SendKeysFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendTextFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendTextFunction([NotNull] DesktopScriptParser.SendTextFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendTextFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendTextFunction([NotNull] DesktopScriptParser.SendTextFunctionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.anyWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAnyWindow([NotNull] DesktopScriptParser.AnyWindowContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.anyWindow"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAnyWindow([NotNull] DesktopScriptParser.AnyWindowContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendKeysParameter([NotNull] DesktopScriptParser.SendKeysParameterContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendKeysParameter([NotNull] DesktopScriptParser.SendKeysParameterContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendKeysConstant([NotNull] DesktopScriptParser.SendKeysConstantContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendKeysConstant([NotNull] DesktopScriptParser.SendKeysConstantContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSendKeysBookmarkAttribute([NotNull] DesktopScriptParser.SendKeysBookmarkAttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.sendKeysBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSendKeysBookmarkAttribute([NotNull] DesktopScriptParser.SendKeysBookmarkAttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBookmarkAttribute([NotNull] DesktopScriptParser.BookmarkAttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBookmarkAttribute([NotNull] DesktopScriptParser.BookmarkAttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.staticBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStaticBookmarkAttribute([NotNull] DesktopScriptParser.StaticBookmarkAttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.staticBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStaticBookmarkAttribute([NotNull] DesktopScriptParser.StaticBookmarkAttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.dynamicBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterDynamicBookmarkAttribute([NotNull] DesktopScriptParser.DynamicBookmarkAttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.dynamicBookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitDynamicBookmarkAttribute([NotNull] DesktopScriptParser.DynamicBookmarkAttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmAppArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmAppArgument([NotNull] DesktopScriptParser.BmAppArgumentContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmAppArgument"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmAppArgument([NotNull] DesktopScriptParser.BmAppArgumentContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmAppPath"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmAppPath([NotNull] DesktopScriptParser.BmAppPathContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmAppPath"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmAppPath([NotNull] DesktopScriptParser.BmAppPathContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmUserName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmUserName([NotNull] DesktopScriptParser.BmUserNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmUserName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmUserName([NotNull] DesktopScriptParser.BmUserNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmPassword([NotNull] DesktopScriptParser.BmPasswordContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmPassword([NotNull] DesktopScriptParser.BmPasswordContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTitle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmTitle([NotNull] DesktopScriptParser.BmTitleContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTitle"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmTitle([NotNull] DesktopScriptParser.BmTitleContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmNotes"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmNotes([NotNull] DesktopScriptParser.BmNotesContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmNotes"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmNotes([NotNull] DesktopScriptParser.BmNotesContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmEnc1"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmEnc1([NotNull] DesktopScriptParser.BmEnc1Context context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmEnc1"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmEnc1([NotNull] DesktopScriptParser.BmEnc1Context context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmEnc2"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmEnc2([NotNull] DesktopScriptParser.BmEnc2Context context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmEnc2"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmEnc2([NotNull] DesktopScriptParser.BmEnc2Context context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTemplateName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmTemplateName([NotNull] DesktopScriptParser.BmTemplateNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTemplateName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmTemplateName([NotNull] DesktopScriptParser.BmTemplateNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTemplateDescription"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmTemplateDescription([NotNull] DesktopScriptParser.BmTemplateDescriptionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmTemplateDescription"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmTemplateDescription([NotNull] DesktopScriptParser.BmTemplateDescriptionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmNewPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmNewPassword([NotNull] DesktopScriptParser.BmNewPasswordContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmNewPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmNewPassword([NotNull] DesktopScriptParser.BmNewPasswordContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.bmOldPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBmOldPassword([NotNull] DesktopScriptParser.BmOldPasswordContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.bmOldPassword"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBmOldPassword([NotNull] DesktopScriptParser.BmOldPasswordContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.modifierCombination"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterModifierCombination([NotNull] DesktopScriptParser.ModifierCombinationContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.modifierCombination"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitModifierCombination([NotNull] DesktopScriptParser.ModifierCombinationContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.charModifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterCharModifier([NotNull] DesktopScriptParser.CharModifierContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.charModifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitCharModifier([NotNull] DesktopScriptParser.CharModifierContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.plusPrefixChar"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterPlusPrefixChar([NotNull] DesktopScriptParser.PlusPrefixCharContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.plusPrefixChar"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitPlusPrefixChar([NotNull] DesktopScriptParser.PlusPrefixCharContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.plusPrefixCharModifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterPlusPrefixCharModifier([NotNull] DesktopScriptParser.PlusPrefixCharModifierContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.plusPrefixCharModifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitPlusPrefixCharModifier([NotNull] DesktopScriptParser.PlusPrefixCharModifierContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.knownKey"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterKnownKey([NotNull] DesktopScriptParser.KnownKeyContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.knownKey"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitKnownKey([NotNull] DesktopScriptParser.KnownKeyContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see
		/// cref="DesktopScriptParser.saveChangesFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSaveChangesFunction([NotNull] DesktopScriptParser.SaveChangesFunctionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see
		/// cref="DesktopScriptParser.saveChangesFunction"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSaveChangesFunction([NotNull] DesktopScriptParser.SaveChangesFunctionContext context) { }

		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void EnterEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void ExitEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
	}
}
