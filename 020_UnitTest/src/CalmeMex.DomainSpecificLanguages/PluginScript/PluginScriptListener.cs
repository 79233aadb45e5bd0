namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    // Generated from PluginScript.g4 by ANTLR 4.6.1
    using Antlr4.Runtime.Misc;
    using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
    using IToken = Antlr4.Runtime.IToken;
    
    /// <summary>
    /// This interface defines a complete listener for a parse tree produced by
    /// <see cref="PluginScriptParser"/>.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
    [System.CLSCompliant(false)]
    public interface IPluginScriptListener : IParseTreeListener {
        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.flagLoginForm"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlagLoginForm([NotNull] PluginScriptParser.FlagLoginFormContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.flagLoginForm"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlagLoginForm([NotNull] PluginScriptParser.FlagLoginFormContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.flagPasswordChangeForm"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlagPasswordChangeForm([NotNull] PluginScriptParser.FlagPasswordChangeFormContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.flagPasswordChangeForm"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlagPasswordChangeForm([NotNull] PluginScriptParser.FlagPasswordChangeFormContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.flagLoginFormNew"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlagLoginFormNew([NotNull] PluginScriptParser.FlagLoginFormNewContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.flagLoginFormNew"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlagLoginFormNew([NotNull] PluginScriptParser.FlagLoginFormNewContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.assignElement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAssignElement([NotNull] PluginScriptParser.AssignElementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.assignElement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAssignElement([NotNull] PluginScriptParser.AssignElementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.terminateScript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTerminateScript([NotNull] PluginScriptParser.TerminateScriptContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.terminateScript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTerminateScript([NotNull] PluginScriptParser.TerminateScriptContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.goToScript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterGoToScript([NotNull] PluginScriptParser.GoToScriptContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.goToScript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitGoToScript([NotNull] PluginScriptParser.GoToScriptContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.waitForTab"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWaitForTab([NotNull] PluginScriptParser.WaitForTabContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.waitForTab"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWaitForTab([NotNull] PluginScriptParser.WaitForTabContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.integer"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterInteger([NotNull] PluginScriptParser.IntegerContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.integer"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitInteger([NotNull] PluginScriptParser.IntegerContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.doSubmit"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDoSubmit([NotNull] PluginScriptParser.DoSubmitContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.doSubmit"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDoSubmit([NotNull] PluginScriptParser.DoSubmitContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.doClick"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDoClick([NotNull] PluginScriptParser.DoClickContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.doClick"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDoClick([NotNull] PluginScriptParser.DoClickContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.javascript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterJavascript([NotNull] PluginScriptParser.JavascriptContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.javascript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitJavascript([NotNull] PluginScriptParser.JavascriptContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.onError"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterOnError([NotNull] PluginScriptParser.OnErrorContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.onError"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitOnError([NotNull] PluginScriptParser.OnErrorContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.showOverlay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterShowOverlay([NotNull] PluginScriptParser.ShowOverlayContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.showOverlay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitShowOverlay([NotNull] PluginScriptParser.ShowOverlayContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.hideOverlay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterHideOverlay([NotNull] PluginScriptParser.HideOverlayContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.hideOverlay"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitHideOverlay([NotNull] PluginScriptParser.HideOverlayContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.found"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFound([NotNull] PluginScriptParser.FoundContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.found"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFound([NotNull] PluginScriptParser.FoundContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.notFound"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterNotFound([NotNull] PluginScriptParser.NotFoundContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.notFound"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitNotFound([NotNull] PluginScriptParser.NotFoundContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.whenThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWhenThen([NotNull] PluginScriptParser.WhenThenContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.whenThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWhenThen([NotNull] PluginScriptParser.WhenThenContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.waitThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWaitThen([NotNull] PluginScriptParser.WaitThenContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.waitThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWaitThen([NotNull] PluginScriptParser.WaitThenContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.ifThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIfThen([NotNull] PluginScriptParser.IfThenContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.ifThen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIfThen([NotNull] PluginScriptParser.IfThenContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.ignoreElement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIgnoreElement([NotNull] PluginScriptParser.IgnoreElementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.ignoreElement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIgnoreElement([NotNull] PluginScriptParser.IgnoreElementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.updateBookmark"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterUpdateBookmark([NotNull] PluginScriptParser.UpdateBookmarkContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.updateBookmark"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitUpdateBookmark([NotNull] PluginScriptParser.UpdateBookmarkContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.promptUpdateBookmark"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPromptUpdateBookmark([NotNull] PluginScriptParser.PromptUpdateBookmarkContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.promptUpdateBookmark"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPromptUpdateBookmark([NotNull] PluginScriptParser.PromptUpdateBookmarkContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.commitBookmarkUpdate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCommitBookmarkUpdate([NotNull] PluginScriptParser.CommitBookmarkUpdateContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.commitBookmarkUpdate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCommitBookmarkUpdate([NotNull] PluginScriptParser.CommitBookmarkUpdateContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.stashBookmarkUpdate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStashBookmarkUpdate([NotNull] PluginScriptParser.StashBookmarkUpdateContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.stashBookmarkUpdate"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStashBookmarkUpdate([NotNull] PluginScriptParser.StashBookmarkUpdateContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.setUnsimulatedValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSetUnsimulatedValue([NotNull] PluginScriptParser.SetUnsimulatedValueContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.setUnsimulatedValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSetUnsimulatedValue([NotNull] PluginScriptParser.SetUnsimulatedValueContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.fillPasswordCharacterSelectionInput"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFillPasswordCharacterSelectionInput([NotNull] PluginScriptParser.FillPasswordCharacterSelectionInputContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.fillPasswordCharacterSelectionInput"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFillPasswordCharacterSelectionInput([NotNull] PluginScriptParser.FillPasswordCharacterSelectionInputContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.setText"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSetText([NotNull] PluginScriptParser.SetTextContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.setText"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSetText([NotNull] PluginScriptParser.SetTextContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.setValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSetValue([NotNull] PluginScriptParser.SetValueContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.setValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSetValue([NotNull] PluginScriptParser.SetValueContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findByTag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindByTag([NotNull] PluginScriptParser.FindByTagContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findByTag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindByTag([NotNull] PluginScriptParser.FindByTagContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findByClass"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindByClass([NotNull] PluginScriptParser.FindByClassContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findByClass"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindByClass([NotNull] PluginScriptParser.FindByClassContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findInputByType"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findInputByType"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findBySelector"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindBySelector([NotNull] PluginScriptParser.FindBySelectorContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findBySelector"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindBySelector([NotNull] PluginScriptParser.FindBySelectorContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findById"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindById([NotNull] PluginScriptParser.FindByIdContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findById"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindById([NotNull] PluginScriptParser.FindByIdContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findByType"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindByType([NotNull] PluginScriptParser.FindByTypeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findByType"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindByType([NotNull] PluginScriptParser.FindByTypeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findByName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindByName([NotNull] PluginScriptParser.FindByNameContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findByName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindByName([NotNull] PluginScriptParser.FindByNameContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.setLoggedInBookmarkTarget"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSetLoggedInBookmarkTarget([NotNull] PluginScriptParser.SetLoggedInBookmarkTargetContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.setLoggedInBookmarkTarget"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSetLoggedInBookmarkTarget([NotNull] PluginScriptParser.SetLoggedInBookmarkTargetContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.alert"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAlert([NotNull] PluginScriptParser.AlertContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.alert"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAlert([NotNull] PluginScriptParser.AlertContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.runWhen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRunWhen([NotNull] PluginScriptParser.RunWhenContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.runWhen"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRunWhen([NotNull] PluginScriptParser.RunWhenContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.logInfo"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogInfo([NotNull] PluginScriptParser.LogInfoContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.logInfo"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogInfo([NotNull] PluginScriptParser.LogInfoContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.logError"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogError([NotNull] PluginScriptParser.LogErrorContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.logError"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogError([NotNull] PluginScriptParser.LogErrorContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.script"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterScript([NotNull] PluginScriptParser.ScriptContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.script"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitScript([NotNull] PluginScriptParser.ScriptContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.statement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStatement([NotNull] PluginScriptParser.StatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.statement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStatement([NotNull] PluginScriptParser.StatementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.functionStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFunctionStatement([NotNull] PluginScriptParser.FunctionStatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.functionStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFunctionStatement([NotNull] PluginScriptParser.FunctionStatementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.proceduralStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterProceduralStatement([NotNull] PluginScriptParser.ProceduralStatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.proceduralStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitProceduralStatement([NotNull] PluginScriptParser.ProceduralStatementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.jumpFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterJumpFunctions([NotNull] PluginScriptParser.JumpFunctionsContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.jumpFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitJumpFunctions([NotNull] PluginScriptParser.JumpFunctionsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.ignoreElementProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIgnoreElementProcedure([NotNull] PluginScriptParser.IgnoreElementProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.ignoreElementProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIgnoreElementProcedure([NotNull] PluginScriptParser.IgnoreElementProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.conditionalStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterConditionalStatement([NotNull] PluginScriptParser.ConditionalStatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.conditionalStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitConditionalStatement([NotNull] PluginScriptParser.ConditionalStatementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.conditionalBlock"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterConditionalBlock([NotNull] PluginScriptParser.ConditionalBlockContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.conditionalBlock"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitConditionalBlock([NotNull] PluginScriptParser.ConditionalBlockContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.redirectProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRedirectProcedure([NotNull] PluginScriptParser.RedirectProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.redirectProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRedirectProcedure([NotNull] PluginScriptParser.RedirectProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.targetProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTargetProcedure([NotNull] PluginScriptParser.TargetProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.targetProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTargetProcedure([NotNull] PluginScriptParser.TargetProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.findFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFindFunctions([NotNull] PluginScriptParser.FindFunctionsContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.findFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFindFunctions([NotNull] PluginScriptParser.FindFunctionsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.injectJavascript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterInjectJavascript([NotNull] PluginScriptParser.InjectJavascriptContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.injectJavascript"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitInjectJavascript([NotNull] PluginScriptParser.InjectJavascriptContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.flagProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlagProcedure([NotNull] PluginScriptParser.FlagProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.flagProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlagProcedure([NotNull] PluginScriptParser.FlagProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.booleanExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBooleanExpression([NotNull] PluginScriptParser.BooleanExpressionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.booleanExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBooleanExpression([NotNull] PluginScriptParser.BooleanExpressionContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.foundFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFoundFunctions([NotNull] PluginScriptParser.FoundFunctionsContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.foundFunctions"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFoundFunctions([NotNull] PluginScriptParser.FoundFunctionsContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.typeName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTypeName([NotNull] PluginScriptParser.TypeNameContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.typeName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTypeName([NotNull] PluginScriptParser.TypeNameContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.elementValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterElementValue([NotNull] PluginScriptParser.ElementValueContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.elementValue"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitElementValue([NotNull] PluginScriptParser.ElementValueContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.tagName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTagName([NotNull] PluginScriptParser.TagNameContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.tagName"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTagName([NotNull] PluginScriptParser.TagNameContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.invokeEventProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterInvokeEventProcedure([NotNull] PluginScriptParser.InvokeEventProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.invokeEventProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitInvokeEventProcedure([NotNull] PluginScriptParser.InvokeEventProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.setElementProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSetElementProcedure([NotNull] PluginScriptParser.SetElementProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.setElementProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSetElementProcedure([NotNull] PluginScriptParser.SetElementProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.loggingProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLoggingProcedure([NotNull] PluginScriptParser.LoggingProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.loggingProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLoggingProcedure([NotNull] PluginScriptParser.LoggingProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.commitProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCommitProcedure([NotNull] PluginScriptParser.CommitProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.commitProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCommitProcedure([NotNull] PluginScriptParser.CommitProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.logProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLogProcedure([NotNull] PluginScriptParser.LogProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.logProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLogProcedure([NotNull] PluginScriptParser.LogProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.alertProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAlertProcedure([NotNull] PluginScriptParser.AlertProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.alertProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAlertProcedure([NotNull] PluginScriptParser.AlertProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.alertMessage"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAlertMessage([NotNull] PluginScriptParser.AlertMessageContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.alertMessage"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAlertMessage([NotNull] PluginScriptParser.AlertMessageContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.alertCaption"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAlertCaption([NotNull] PluginScriptParser.AlertCaptionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.alertCaption"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAlertCaption([NotNull] PluginScriptParser.AlertCaptionContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.overlayProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterOverlayProcedure([NotNull] PluginScriptParser.OverlayProcedureContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.overlayProcedure"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitOverlayProcedure([NotNull] PluginScriptParser.OverlayProcedureContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.directives"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDirectives([NotNull] PluginScriptParser.DirectivesContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.directives"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDirectives([NotNull] PluginScriptParser.DirectivesContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.onErrorDirective"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterOnErrorDirective([NotNull] PluginScriptParser.OnErrorDirectiveContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.onErrorDirective"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitOnErrorDirective([NotNull] PluginScriptParser.OnErrorDirectiveContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.runWhenDirective"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRunWhenDirective([NotNull] PluginScriptParser.RunWhenDirectiveContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.runWhenDirective"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRunWhenDirective([NotNull] PluginScriptParser.RunWhenDirectiveContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.assignmentStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAssignmentStatement([NotNull] PluginScriptParser.AssignmentStatementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.assignmentStatement"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAssignmentStatement([NotNull] PluginScriptParser.AssignmentStatementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.attribute"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAttribute([NotNull] PluginScriptParser.AttributeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.attribute"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAttribute([NotNull] PluginScriptParser.AttributeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.bookmarkAttribute"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.bookmarkAttribute"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.stringParameter"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStringParameter([NotNull] PluginScriptParser.StringParameterContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.stringParameter"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStringParameter([NotNull] PluginScriptParser.StringParameterContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.expression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterExpression([NotNull] PluginScriptParser.ExpressionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.expression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitExpression([NotNull] PluginScriptParser.ExpressionContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.element"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterElement([NotNull] PluginScriptParser.ElementContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.element"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitElement([NotNull] PluginScriptParser.ElementContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.variable"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVariable([NotNull] PluginScriptParser.VariableContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.variable"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVariable([NotNull] PluginScriptParser.VariableContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.timePeriod"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTimePeriod([NotNull] PluginScriptParser.TimePeriodContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.timePeriod"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTimePeriod([NotNull] PluginScriptParser.TimePeriodContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.elementIndex"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterElementIndex([NotNull] PluginScriptParser.ElementIndexContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.elementIndex"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitElementIndex([NotNull] PluginScriptParser.ElementIndexContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterIdentifier([NotNull] PluginScriptParser.IdentifierContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.identifier"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitIdentifier([NotNull] PluginScriptParser.IdentifierContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.constant"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterConstant([NotNull] PluginScriptParser.ConstantContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.constant"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitConstant([NotNull] PluginScriptParser.ConstantContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.unsignedInteger"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterUnsignedInteger([NotNull] PluginScriptParser.UnsignedIntegerContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.unsignedInteger"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitUnsignedInteger([NotNull] PluginScriptParser.UnsignedIntegerContext context);

        /// <summary>
        /// Enter a parse tree produced by <see cref="PluginScriptParser.stringConstant"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterStringConstant([NotNull] PluginScriptParser.StringConstantContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="PluginScriptParser.stringConstant"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitStringConstant([NotNull] PluginScriptParser.StringConstantContext context);
    }
}
