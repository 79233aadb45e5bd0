namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
	using Antlr4.Runtime;
	using Antlr4.Runtime.Atn;
	using Antlr4.Runtime.Misc;
	using Antlr4.Runtime.Tree;
	using DFA = Antlr4.Runtime.Dfa.DFA;

	using System;
	using System.Windows.Forms;
	using System.CodeDom.Compiler;

	/// <summary>
	/// This class provides an empty implementation of <see cref="IPluginScriptListener"/>,
	/// which can be extended to create a listener which only needs to handle a subset
	/// of the available methods.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
	[System.CLSCompliant(false)]
	public class PluginScriptBaseListener : IPluginScriptListener {
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.flagLoginForm"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFlagLoginForm([NotNull] PluginScriptParser.FlagLoginFormContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.flagLoginForm"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFlagLoginForm([NotNull] PluginScriptParser.FlagLoginFormContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.flagPasswordChangeForm"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFlagPasswordChangeForm([NotNull] PluginScriptParser.FlagPasswordChangeFormContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.flagPasswordChangeForm"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFlagPasswordChangeForm([NotNull] PluginScriptParser.FlagPasswordChangeFormContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.flagLoginFormNew"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFlagLoginFormNew([NotNull] PluginScriptParser.FlagLoginFormNewContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.flagLoginFormNew"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFlagLoginFormNew([NotNull] PluginScriptParser.FlagLoginFormNewContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.assignElement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAssignElement([NotNull] PluginScriptParser.AssignElementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.assignElement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAssignElement([NotNull] PluginScriptParser.AssignElementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.terminateScript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTerminateScript([NotNull] PluginScriptParser.TerminateScriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.terminateScript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTerminateScript([NotNull] PluginScriptParser.TerminateScriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.goToScript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterGoToScript([NotNull] PluginScriptParser.GoToScriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.goToScript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitGoToScript([NotNull] PluginScriptParser.GoToScriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.waitForTab"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWaitForTab([NotNull] PluginScriptParser.WaitForTabContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.waitForTab"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWaitForTab([NotNull] PluginScriptParser.WaitForTabContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.integer"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInteger([NotNull] PluginScriptParser.IntegerContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.integer"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInteger([NotNull] PluginScriptParser.IntegerContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.doSubmit"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterDoSubmit([NotNull] PluginScriptParser.DoSubmitContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.doSubmit"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitDoSubmit([NotNull] PluginScriptParser.DoSubmitContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.doClick"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterDoClick([NotNull] PluginScriptParser.DoClickContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.doClick"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitDoClick([NotNull] PluginScriptParser.DoClickContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.javascript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterJavascript([NotNull] PluginScriptParser.JavascriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.javascript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitJavascript([NotNull] PluginScriptParser.JavascriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.onError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterOnError([NotNull] PluginScriptParser.OnErrorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.onError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitOnError([NotNull] PluginScriptParser.OnErrorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.showOverlay"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterShowOverlay([NotNull] PluginScriptParser.ShowOverlayContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.showOverlay"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitShowOverlay([NotNull] PluginScriptParser.ShowOverlayContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.hideOverlay"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterHideOverlay([NotNull] PluginScriptParser.HideOverlayContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.hideOverlay"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitHideOverlay([NotNull] PluginScriptParser.HideOverlayContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.found"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFound([NotNull] PluginScriptParser.FoundContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.found"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFound([NotNull] PluginScriptParser.FoundContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.notFound"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterNotFound([NotNull] PluginScriptParser.NotFoundContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.notFound"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitNotFound([NotNull] PluginScriptParser.NotFoundContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.whenThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWhenThen([NotNull] PluginScriptParser.WhenThenContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.whenThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWhenThen([NotNull] PluginScriptParser.WhenThenContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.waitThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterWaitThen([NotNull] PluginScriptParser.WaitThenContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.waitThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitWaitThen([NotNull] PluginScriptParser.WaitThenContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.ifThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterIfThen([NotNull] PluginScriptParser.IfThenContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.ifThen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitIfThen([NotNull] PluginScriptParser.IfThenContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.ignoreElement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterIgnoreElement([NotNull] PluginScriptParser.IgnoreElementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.ignoreElement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitIgnoreElement([NotNull] PluginScriptParser.IgnoreElementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.updateBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterUpdateBookmark([NotNull] PluginScriptParser.UpdateBookmarkContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.updateBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitUpdateBookmark([NotNull] PluginScriptParser.UpdateBookmarkContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.promptUpdateBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterPromptUpdateBookmark([NotNull] PluginScriptParser.PromptUpdateBookmarkContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.promptUpdateBookmark"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitPromptUpdateBookmark([NotNull] PluginScriptParser.PromptUpdateBookmarkContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.commitBookmarkUpdate"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterCommitBookmarkUpdate([NotNull] PluginScriptParser.CommitBookmarkUpdateContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.commitBookmarkUpdate"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitCommitBookmarkUpdate([NotNull] PluginScriptParser.CommitBookmarkUpdateContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.stashBookmarkUpdate"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStashBookmarkUpdate([NotNull] PluginScriptParser.StashBookmarkUpdateContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.stashBookmarkUpdate"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStashBookmarkUpdate([NotNull] PluginScriptParser.StashBookmarkUpdateContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.setUnsimulatedValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSetUnsimulatedValue([NotNull] PluginScriptParser.SetUnsimulatedValueContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.setUnsimulatedValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSetUnsimulatedValue([NotNull] PluginScriptParser.SetUnsimulatedValueContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.fillPasswordCharacterSelectionInput"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFillPasswordCharacterSelectionInput([NotNull] PluginScriptParser.FillPasswordCharacterSelectionInputContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.fillPasswordCharacterSelectionInput"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFillPasswordCharacterSelectionInput([NotNull] PluginScriptParser.FillPasswordCharacterSelectionInputContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.setText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSetText([NotNull] PluginScriptParser.SetTextContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.setText"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSetText([NotNull] PluginScriptParser.SetTextContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.setValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSetValue([NotNull] PluginScriptParser.SetValueContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.setValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSetValue([NotNull] PluginScriptParser.SetValueContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findByTag"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindByTag([NotNull] PluginScriptParser.FindByTagContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findByTag"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindByTag([NotNull] PluginScriptParser.FindByTagContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findByClass"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindByClass([NotNull] PluginScriptParser.FindByClassContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findByClass"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindByClass([NotNull] PluginScriptParser.FindByClassContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findInputByType"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findInputByType"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findBySelector"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindBySelector([NotNull] PluginScriptParser.FindBySelectorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findBySelector"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindBySelector([NotNull] PluginScriptParser.FindBySelectorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findById"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindById([NotNull] PluginScriptParser.FindByIdContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findById"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindById([NotNull] PluginScriptParser.FindByIdContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findByType"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindByType([NotNull] PluginScriptParser.FindByTypeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findByType"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindByType([NotNull] PluginScriptParser.FindByTypeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findByName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindByName([NotNull] PluginScriptParser.FindByNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findByName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindByName([NotNull] PluginScriptParser.FindByNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.setLoggedInBookmarkTarget"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSetLoggedInBookmarkTarget([NotNull] PluginScriptParser.SetLoggedInBookmarkTargetContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.setLoggedInBookmarkTarget"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSetLoggedInBookmarkTarget([NotNull] PluginScriptParser.SetLoggedInBookmarkTargetContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.alert"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlert([NotNull] PluginScriptParser.AlertContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.alert"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlert([NotNull] PluginScriptParser.AlertContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.runWhen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRunWhen([NotNull] PluginScriptParser.RunWhenContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.runWhen"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRunWhen([NotNull] PluginScriptParser.RunWhenContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.logInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogInfo([NotNull] PluginScriptParser.LogInfoContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.logInfo"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogInfo([NotNull] PluginScriptParser.LogInfoContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.logError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogError([NotNull] PluginScriptParser.LogErrorContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.logError"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogError([NotNull] PluginScriptParser.LogErrorContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.script"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterScript([NotNull] PluginScriptParser.ScriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.script"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitScript([NotNull] PluginScriptParser.ScriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.statement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStatement([NotNull] PluginScriptParser.StatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.statement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStatement([NotNull] PluginScriptParser.StatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.functionStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFunctionStatement([NotNull] PluginScriptParser.FunctionStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.functionStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFunctionStatement([NotNull] PluginScriptParser.FunctionStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.proceduralStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterProceduralStatement([NotNull] PluginScriptParser.ProceduralStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.proceduralStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitProceduralStatement([NotNull] PluginScriptParser.ProceduralStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.jumpFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterJumpFunctions([NotNull] PluginScriptParser.JumpFunctionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.jumpFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitJumpFunctions([NotNull] PluginScriptParser.JumpFunctionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.ignoreElementProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterIgnoreElementProcedure([NotNull] PluginScriptParser.IgnoreElementProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.ignoreElementProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitIgnoreElementProcedure([NotNull] PluginScriptParser.IgnoreElementProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.conditionalStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConditionalStatement([NotNull] PluginScriptParser.ConditionalStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.conditionalStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConditionalStatement([NotNull] PluginScriptParser.ConditionalStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.conditionalBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConditionalBlock([NotNull] PluginScriptParser.ConditionalBlockContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.conditionalBlock"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConditionalBlock([NotNull] PluginScriptParser.ConditionalBlockContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.redirectProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRedirectProcedure([NotNull] PluginScriptParser.RedirectProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.redirectProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRedirectProcedure([NotNull] PluginScriptParser.RedirectProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.targetProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTargetProcedure([NotNull] PluginScriptParser.TargetProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.targetProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTargetProcedure([NotNull] PluginScriptParser.TargetProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.findFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFindFunctions([NotNull] PluginScriptParser.FindFunctionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.findFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFindFunctions([NotNull] PluginScriptParser.FindFunctionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.injectJavascript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInjectJavascript([NotNull] PluginScriptParser.InjectJavascriptContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.injectJavascript"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInjectJavascript([NotNull] PluginScriptParser.InjectJavascriptContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.flagProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFlagProcedure([NotNull] PluginScriptParser.FlagProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.flagProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFlagProcedure([NotNull] PluginScriptParser.FlagProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.booleanExpression"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBooleanExpression([NotNull] PluginScriptParser.BooleanExpressionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.booleanExpression"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBooleanExpression([NotNull] PluginScriptParser.BooleanExpressionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.foundFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterFoundFunctions([NotNull] PluginScriptParser.FoundFunctionsContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.foundFunctions"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitFoundFunctions([NotNull] PluginScriptParser.FoundFunctionsContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.typeName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTypeName([NotNull] PluginScriptParser.TypeNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.typeName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTypeName([NotNull] PluginScriptParser.TypeNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.elementValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterElementValue([NotNull] PluginScriptParser.ElementValueContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.elementValue"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitElementValue([NotNull] PluginScriptParser.ElementValueContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.tagName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTagName([NotNull] PluginScriptParser.TagNameContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.tagName"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTagName([NotNull] PluginScriptParser.TagNameContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.invokeEventProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterInvokeEventProcedure([NotNull] PluginScriptParser.InvokeEventProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.invokeEventProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitInvokeEventProcedure([NotNull] PluginScriptParser.InvokeEventProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.setElementProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterSetElementProcedure([NotNull] PluginScriptParser.SetElementProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.setElementProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitSetElementProcedure([NotNull] PluginScriptParser.SetElementProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.loggingProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLoggingProcedure([NotNull] PluginScriptParser.LoggingProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.loggingProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLoggingProcedure([NotNull] PluginScriptParser.LoggingProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.commitProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterCommitProcedure([NotNull] PluginScriptParser.CommitProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.commitProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitCommitProcedure([NotNull] PluginScriptParser.CommitProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.logProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterLogProcedure([NotNull] PluginScriptParser.LogProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.logProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitLogProcedure([NotNull] PluginScriptParser.LogProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.alertProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertProcedure([NotNull] PluginScriptParser.AlertProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.alertProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertProcedure([NotNull] PluginScriptParser.AlertProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.alertMessage"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertMessage([NotNull] PluginScriptParser.AlertMessageContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.alertMessage"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertMessage([NotNull] PluginScriptParser.AlertMessageContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.alertCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAlertCaption([NotNull] PluginScriptParser.AlertCaptionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.alertCaption"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAlertCaption([NotNull] PluginScriptParser.AlertCaptionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.overlayProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterOverlayProcedure([NotNull] PluginScriptParser.OverlayProcedureContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.overlayProcedure"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitOverlayProcedure([NotNull] PluginScriptParser.OverlayProcedureContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.directives"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterDirectives([NotNull] PluginScriptParser.DirectivesContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.directives"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitDirectives([NotNull] PluginScriptParser.DirectivesContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.onErrorDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterOnErrorDirective([NotNull] PluginScriptParser.OnErrorDirectiveContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.onErrorDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitOnErrorDirective([NotNull] PluginScriptParser.OnErrorDirectiveContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.runWhenDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterRunWhenDirective([NotNull] PluginScriptParser.RunWhenDirectiveContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.runWhenDirective"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitRunWhenDirective([NotNull] PluginScriptParser.RunWhenDirectiveContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.assignmentStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAssignmentStatement([NotNull] PluginScriptParser.AssignmentStatementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.assignmentStatement"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAssignmentStatement([NotNull] PluginScriptParser.AssignmentStatementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.attribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterAttribute([NotNull] PluginScriptParser.AttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.attribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitAttribute([NotNull] PluginScriptParser.AttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.bookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.bookmarkAttribute"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.stringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStringParameter([NotNull] PluginScriptParser.StringParameterContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.stringParameter"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStringParameter([NotNull] PluginScriptParser.StringParameterContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.expression"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterExpression([NotNull] PluginScriptParser.ExpressionContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.expression"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitExpression([NotNull] PluginScriptParser.ExpressionContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.element"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterElement([NotNull] PluginScriptParser.ElementContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.element"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitElement([NotNull] PluginScriptParser.ElementContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.variable"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterVariable([NotNull] PluginScriptParser.VariableContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.variable"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitVariable([NotNull] PluginScriptParser.VariableContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.timePeriod"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterTimePeriod([NotNull] PluginScriptParser.TimePeriodContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.timePeriod"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitTimePeriod([NotNull] PluginScriptParser.TimePeriodContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.elementIndex"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterElementIndex([NotNull] PluginScriptParser.ElementIndexContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.elementIndex"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitElementIndex([NotNull] PluginScriptParser.ElementIndexContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.identifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterIdentifier([NotNull] PluginScriptParser.IdentifierContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.identifier"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitIdentifier([NotNull] PluginScriptParser.IdentifierContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.constant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterConstant([NotNull] PluginScriptParser.ConstantContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.constant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitConstant([NotNull] PluginScriptParser.ConstantContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.unsignedInteger"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterUnsignedInteger([NotNull] PluginScriptParser.UnsignedIntegerContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.unsignedInteger"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitUnsignedInteger([NotNull] PluginScriptParser.UnsignedIntegerContext context) { }
		/// <summary>
		/// Enter a parse tree produced by <see cref="PluginScriptParser.stringConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void EnterStringConstant([NotNull] PluginScriptParser.StringConstantContext context) { }
		/// <summary>
		/// Exit a parse tree produced by <see cref="PluginScriptParser.stringConstant"/>.
		/// <para>The default implementation does nothing.</para>
		/// </summary>
		/// <param name="context">The parse tree.</param>
		public virtual void ExitStringConstant([NotNull] PluginScriptParser.StringConstantContext context) { }

		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
		/// <inheritdoc/>
		/// <remarks>The default implementation does nothing.</remarks>
		public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
	}
}
