namespace CalmeMex.DomainSpecificLanguages.PluginScript {

using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="PluginScriptParser"/>.
/// </summary>
/// <typeparam name="Result">
/// The return type of the visit operation. Use <see cref="void"/> for
/// operations with no return type.
/// </typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
[System.CLSCompliant(false)]
public interface IPluginScriptVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.flagLoginForm"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFlagLoginForm([NotNull] PluginScriptParser.FlagLoginFormContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.flagPasswordChangeForm"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFlagPasswordChangeForm([NotNull] PluginScriptParser.FlagPasswordChangeFormContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.flagLoginFormNew"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFlagLoginFormNew([NotNull] PluginScriptParser.FlagLoginFormNewContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.assignElement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAssignElement([NotNull] PluginScriptParser.AssignElementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.terminateScript"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTerminateScript([NotNull] PluginScriptParser.TerminateScriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.goToScript"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGoToScript([NotNull] PluginScriptParser.GoToScriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.waitForTab"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWaitForTab([NotNull] PluginScriptParser.WaitForTabContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.integer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInteger([NotNull] PluginScriptParser.IntegerContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.doSubmit"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDoSubmit([NotNull] PluginScriptParser.DoSubmitContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.doClick"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDoClick([NotNull] PluginScriptParser.DoClickContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.javascript"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitJavascript([NotNull] PluginScriptParser.JavascriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.onError"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOnError([NotNull] PluginScriptParser.OnErrorContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.showOverlay"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitShowOverlay([NotNull] PluginScriptParser.ShowOverlayContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.hideOverlay"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitHideOverlay([NotNull] PluginScriptParser.HideOverlayContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.found"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFound([NotNull] PluginScriptParser.FoundContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.notFound"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNotFound([NotNull] PluginScriptParser.NotFoundContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.whenThen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWhenThen([NotNull] PluginScriptParser.WhenThenContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.waitThen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWaitThen([NotNull] PluginScriptParser.WaitThenContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.ifThen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfThen([NotNull] PluginScriptParser.IfThenContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.ignoreElement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIgnoreElement([NotNull] PluginScriptParser.IgnoreElementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.updateBookmark"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUpdateBookmark([NotNull] PluginScriptParser.UpdateBookmarkContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.promptUpdateBookmark"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPromptUpdateBookmark([NotNull] PluginScriptParser.PromptUpdateBookmarkContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.commitBookmarkUpdate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCommitBookmarkUpdate([NotNull] PluginScriptParser.CommitBookmarkUpdateContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.stashBookmarkUpdate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStashBookmarkUpdate([NotNull] PluginScriptParser.StashBookmarkUpdateContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.setUnsimulatedValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetUnsimulatedValue([NotNull] PluginScriptParser.SetUnsimulatedValueContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.fillPasswordCharacterSelectionInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFillPasswordCharacterSelectionInput([NotNull] PluginScriptParser.FillPasswordCharacterSelectionInputContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.setText"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetText([NotNull] PluginScriptParser.SetTextContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.setValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetValue([NotNull] PluginScriptParser.SetValueContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findByTag"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindByTag([NotNull] PluginScriptParser.FindByTagContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findByClass"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindByClass([NotNull] PluginScriptParser.FindByClassContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findInputByType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findBySelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindBySelector([NotNull] PluginScriptParser.FindBySelectorContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findById"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindById([NotNull] PluginScriptParser.FindByIdContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findByType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindByType([NotNull] PluginScriptParser.FindByTypeContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findByName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindByName([NotNull] PluginScriptParser.FindByNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.setLoggedInBookmarkTarget"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetLoggedInBookmarkTarget([NotNull] PluginScriptParser.SetLoggedInBookmarkTargetContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.alert"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAlert([NotNull] PluginScriptParser.AlertContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.runWhen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRunWhen([NotNull] PluginScriptParser.RunWhenContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.logInfo"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogInfo([NotNull] PluginScriptParser.LogInfoContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.logError"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogError([NotNull] PluginScriptParser.LogErrorContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.script"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitScript([NotNull] PluginScriptParser.ScriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.statement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStatement([NotNull] PluginScriptParser.StatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.functionStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionStatement([NotNull] PluginScriptParser.FunctionStatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.proceduralStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitProceduralStatement([NotNull] PluginScriptParser.ProceduralStatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.jumpFunctions"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitJumpFunctions([NotNull] PluginScriptParser.JumpFunctionsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.ignoreElementProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIgnoreElementProcedure([NotNull] PluginScriptParser.IgnoreElementProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.conditionalStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConditionalStatement([NotNull] PluginScriptParser.ConditionalStatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.conditionalBlock"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConditionalBlock([NotNull] PluginScriptParser.ConditionalBlockContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.redirectProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRedirectProcedure([NotNull] PluginScriptParser.RedirectProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.targetProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTargetProcedure([NotNull] PluginScriptParser.TargetProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.findFunctions"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFindFunctions([NotNull] PluginScriptParser.FindFunctionsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.injectJavascript"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInjectJavascript([NotNull] PluginScriptParser.InjectJavascriptContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.flagProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFlagProcedure([NotNull] PluginScriptParser.FlagProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.booleanExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBooleanExpression([NotNull] PluginScriptParser.BooleanExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.foundFunctions"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFoundFunctions([NotNull] PluginScriptParser.FoundFunctionsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.typeName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTypeName([NotNull] PluginScriptParser.TypeNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.elementValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElementValue([NotNull] PluginScriptParser.ElementValueContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.tagName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTagName([NotNull] PluginScriptParser.TagNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.invokeEventProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInvokeEventProcedure([NotNull] PluginScriptParser.InvokeEventProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.setElementProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetElementProcedure([NotNull] PluginScriptParser.SetElementProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.loggingProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLoggingProcedure([NotNull] PluginScriptParser.LoggingProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.commitProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCommitProcedure([NotNull] PluginScriptParser.CommitProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.logProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogProcedure([NotNull] PluginScriptParser.LogProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.alertProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAlertProcedure([NotNull] PluginScriptParser.AlertProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.alertMessage"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAlertMessage([NotNull] PluginScriptParser.AlertMessageContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.alertCaption"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAlertCaption([NotNull] PluginScriptParser.AlertCaptionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.overlayProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOverlayProcedure([NotNull] PluginScriptParser.OverlayProcedureContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.directives"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDirectives([NotNull] PluginScriptParser.DirectivesContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.onErrorDirective"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOnErrorDirective([NotNull] PluginScriptParser.OnErrorDirectiveContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.runWhenDirective"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRunWhenDirective([NotNull] PluginScriptParser.RunWhenDirectiveContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.assignmentStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAssignmentStatement([NotNull] PluginScriptParser.AssignmentStatementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.attribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAttribute([NotNull] PluginScriptParser.AttributeContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.bookmarkAttribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.stringParameter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStringParameter([NotNull] PluginScriptParser.StringParameterContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression([NotNull] PluginScriptParser.ExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.element"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElement([NotNull] PluginScriptParser.ElementContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVariable([NotNull] PluginScriptParser.VariableContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.timePeriod"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTimePeriod([NotNull] PluginScriptParser.TimePeriodContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.elementIndex"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitElementIndex([NotNull] PluginScriptParser.ElementIndexContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier([NotNull] PluginScriptParser.IdentifierContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConstant([NotNull] PluginScriptParser.ConstantContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.unsignedInteger"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUnsignedInteger([NotNull] PluginScriptParser.UnsignedIntegerContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="PluginScriptParser.stringConstant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStringConstant([NotNull] PluginScriptParser.StringConstantContext context);
}
} // namespace CalmeMex.DomainSpecificLanguages.PluginScript
