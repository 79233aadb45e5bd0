/*
 * Defines the parse-tree node types that the plugin script parser builds, one context class per
 * grammar rule. The parser creates these nodes as it matches the rules. Callers then read each
 * node's children through accessor methods, which look up child rule contexts and tokens by type
 * and position. Tree walkers call EnterRule and ExitRule, and visitors call Accept; each class
 * forwards those calls to its own method on IPluginScriptListener or IPluginScriptVisitor. Rules
 * with labeled alternatives have a base context plus one subclass per alternative, and each
 * subclass takes over the base node's tree position through CopyFrom.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.CodeDom.Compiler;
using ANTLR4Runtime = Antlr4.Runtime;
using DefaultErrorStrategy = Antlr4.Runtime.DefaultErrorStrategy;
using ParserATNSimulator = Antlr4.Runtime.Atn.ParserATNSimulator;

namespace CalmeMex.DomainSpecificLanguages.PluginScript {
public partial class PluginScriptParser : Parser {
	/// <summary>
	/// Root node for a whole script. Its direct children are statement nodes interleaved with SEMI
	/// tokens, and the accessors below filter those children by type.
	/// </summary>
	public class ScriptContext : ParserRuleContext {
		/// <summary>
		/// Returns only direct StatementContext children, in source order. Statements inside a
		/// ConditionalBlockContext are not included, so walking nested blocks needs recursion. A
		/// script with no statements yields an empty array.
		/// </summary>
		public StatementContext[] statement() {
			return GetRuleContexts<StatementContext>();
		}
		/// <summary>
		/// i counts only StatementContext children, ignoring tokens in between, so statement(1) is
		/// the second statement even if a SEMI sits between them. An index past the last statement
		/// returns null rather than throwing.
		/// </summary>
		public StatementContext statement(int i) {
			return GetRuleContext<StatementContext>(i);
		}
		/// <summary>
		/// Filters terminal children by the SEMI token type. The array order matches source order,
		/// independent of the statement() array.
		/// </summary>
		public ITerminalNode[] SEMI() { return GetTokens(PluginScriptParser.SEMI); }
		/// <summary>
		/// As with statement(int), i counts only SEMI tokens, and an out-of-range index gives null.
		/// </summary>
		public ITerminalNode SEMI(int i) {
			return GetToken(PluginScriptParser.SEMI, i);
		}
		/// <summary>
		/// invokingState records the parser state in the calling rule that led here; parent links
		/// the node upward so error reporting and context walking can climb the tree.
		/// </summary>
		public ScriptContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Must equal this rule's position in the parser's rule tables, since rule names and error
		/// messages are looked up by this index. Each class in this file returns a different value.
		/// </summary>
		public override int RuleIndex { get { return 0; } }
		/// <summary>
		/// The cast is a type test: a listener that does not implement IPluginScriptListener is
		/// skipped silently, so a generic listener receives no callback for this node.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterScript(this);
		}
		/// <summary>
		/// Runs after every child of the script has been walked, so a listener can gather
		/// per-statement results in the enter and exit calls of the children and finish them here.
		/// </summary>
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitScript(this);
		}
		/// <summary>
		/// A visitor that lacks the plugin interface falls back to VisitChildren, so its result
		/// comes from the base visitor's aggregation over the statements.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitScript(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Wraps exactly one statement form. Each accessor asks for the first child of its own type, so
	/// accessors for forms that were not matched return null, and a caller finds the matched form
	/// by testing them in turn.
	/// </summary>
	public class StatementContext : ParserRuleContext {
		public FunctionStatementContext functionStatement() {
			return GetRuleContext<FunctionStatementContext>(0);
		}
		public ProceduralStatementContext proceduralStatement() {
			return GetRuleContext<ProceduralStatementContext>(0);
		}
		public AssignmentStatementContext assignmentStatement() {
			return GetRuleContext<AssignmentStatementContext>(0);
		}
		public ConditionalStatementContext conditionalStatement() {
			return GetRuleContext<ConditionalStatementContext>(0);
		}
		/// <summary>
		/// Directives sit beside the four statement groups at this level rather than under
		/// ProceduralStatementContext.
		/// </summary>
		public DirectivesContext directives() {
			return GetRuleContext<DirectivesContext>(0);
		}
		public StatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Rule 1 in the same table that ScriptContext's rule 0 belongs to.
		/// </summary>
		public override int RuleIndex { get { return 1; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitStatement(this);
		}
		/// <summary>
		/// Visitors reach the concrete statement form by visiting this node's single child, whether
		/// through VisitStatement or the VisitChildren fallback.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStatement(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Groups element lookup and script injection. findFunctions returns the base type, whose
	/// runtime type is a labeled subclass such as FindByTagContext, so a visitor or a type test
	/// selects the concrete lookup.
	/// </summary>
	public class FunctionStatementContext : ParserRuleContext {
		public FindFunctionsContext findFunctions() {
			return GetRuleContext<FindFunctionsContext>(0);
		}
		public InjectJavascriptContext injectJavascript() {
			return GetRuleContext<InjectJavascriptContext>(0);
		}
		public FunctionStatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 2; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFunctionStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFunctionStatement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFunctionStatement(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Holds one procedure call out of ten possible kinds. As in StatementContext, the accessors
	/// whose type does not match the child return null.
	/// </summary>
	public class ProceduralStatementContext : ParserRuleContext {
		public InvokeEventProcedureContext invokeEventProcedure() {
			return GetRuleContext<InvokeEventProcedureContext>(0);
		}
		public SetElementProcedureContext setElementProcedure() {
			return GetRuleContext<SetElementProcedureContext>(0);
		}
		public LoggingProcedureContext loggingProcedure() {
			return GetRuleContext<LoggingProcedureContext>(0);
		}
		public OverlayProcedureContext overlayProcedure() {
			return GetRuleContext<OverlayProcedureContext>(0);
		}
		public IgnoreElementProcedureContext ignoreElementProcedure() {
			return GetRuleContext<IgnoreElementProcedureContext>(0);
		}
		public FlagProcedureContext flagProcedure() {
			return GetRuleContext<FlagProcedureContext>(0);
		}
		public CommitProcedureContext commitProcedure() {
			return GetRuleContext<CommitProcedureContext>(0);
		}
		/// <summary>
		/// Returns the base type. The actual node is a TerminateScriptContext, GoToScriptContext or
		/// WaitForTabContext, which a caller reaches by a cast or through the visitor's
		/// per-alternative methods.
		/// </summary>
		public JumpFunctionsContext jumpFunctions() {
			return GetRuleContext<JumpFunctionsContext>(0);
		}
		public RedirectProcedureContext redirectProcedure() {
			return GetRuleContext<RedirectProcedureContext>(0);
		}
		/// <summary>
		/// Like jumpFunctions, this yields the labeled base; SetLoggedInBookmarkTargetContext is
		/// the subclass shown for it.
		/// </summary>
		public TargetProcedureContext targetProcedure() {
			return GetRuleContext<TargetProcedureContext>(0);
		}
		public ProceduralStatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 3; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterProceduralStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitProceduralStatement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitProceduralStatement(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base for labeled alternatives. It has no Enter, Exit or Accept overrides of its own, so
	/// listener and visitor callbacks fire only on the subclasses, and code that handles a jump
	/// must switch on the subclass type.
	/// </summary>
	public class JumpFunctionsContext : ParserRuleContext {
		public JumpFunctionsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 4; } }
		/// <summary>
		/// The parameterless constructor lets a subclass start with no parent and receive its tree
		/// position afterwards through CopyFrom.
		/// </summary>
		public JumpFunctionsContext() { }
		/// <summary>
		/// The labeled subclass replaces the plain base node; base.CopyFrom moves over the parent
		/// link, invoking state and token span. It is virtual so an alternative can copy extra
		/// fields of its own.
		/// </summary>
		public virtual void CopyFrom(JumpFunctionsContext context) {
			base.CopyFrom(context);
		}
	}
	public class TerminateScriptContext : JumpFunctionsContext {
		/// <summary>
		/// Looks up the first child token of type 29 by number rather than by a named constant; the
		/// result is null when no such token is present.
		/// </summary>
		public ITerminalNode TERMINATE_SCRIPT() { return GetToken(29, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Builds the alternative from the placeholder base node, which leaves this node at the
		/// same place in the tree.
		/// </summary>
		public TerminateScriptContext(JumpFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterTerminateScript(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitTerminateScript(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTerminateScript(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Carries a single string argument. stringParameter() returns the argument subtree, not text,
	/// so a consumer must visit it to get the value.
	/// </summary>
	public class GoToScriptContext : JumpFunctionsContext {
		public ITerminalNode GOTO_SCRIPT() { return GetToken(28, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Returns null if the argument subtree is missing, which can happen when the parser
		/// recovered from a syntax error.
		/// </summary>
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public GoToScriptContext(JumpFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterGoToScript(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitGoToScript(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitGoToScript(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Has the same shape as GoToScriptContext, parentheses around one stringParameter. The two are
	/// told apart only by class, so visitors dispatch on VisitWaitForTab rather than inspecting the
	/// leading token.
	/// </summary>
	public class WaitForTabContext : JumpFunctionsContext {
		public ITerminalNode WAIT_FOR_TAB() { return GetToken(30, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public WaitForTabContext(JumpFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterWaitForTab(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitWaitForTab(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWaitForTab(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Labeled base for element-ignore procedures. IgnoreElementContext is the alternative defined
	/// here.
	/// </summary>
	public class IgnoreElementProcedureContext : ParserRuleContext {
		public IgnoreElementProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 5; } }
		public IgnoreElementProcedureContext() { }
		public virtual void CopyFrom(IgnoreElementProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Holds one stringParameter between parentheses. Enter, Exit and Visit go to the IgnoreElement
	/// callbacks, never to IgnoreElementProcedure ones.
	/// </summary>
	public class IgnoreElementContext : IgnoreElementProcedureContext {
		public ITerminalNode IGNORE_ELEMENT() { return GetToken(11, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public IgnoreElementContext(IgnoreElementProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterIgnoreElement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitIgnoreElement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIgnoreElement(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base for the WHEN, WAIT and IF conditional forms. Callbacks exist only on the three
	/// subclasses below.
	/// </summary>
	public class ConditionalStatementContext : ParserRuleContext {
		public ConditionalStatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 6; } }
		public ConditionalStatementContext() { }
		public virtual void CopyFrom(ConditionalStatementContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Holds a lookup, optional timing and one or more blocks. ELSE() returning null shows that no
	/// ELSE keyword was written, and conditionalBlock(i) indexes the blocks in source order.
	/// </summary>
	public class WhenThenContext : ConditionalStatementContext {
		public ITerminalNode WHEN() { return GetToken(17, 0); }
		public ITerminalNode THEN() { return GetToken(16, 0); }
		public ITerminalNode ELSE() { return GetToken(19, 0); }
		public ITerminalNode END_WHEN() { return GetToken(18, 0); }
		/// <summary>
		/// The condition here is an element lookup, not a boolean expression as in IfThenContext.
		/// </summary>
		public FindFunctionsContext findFunctions() {
			return GetRuleContext<FindFunctionsContext>(0);
		}
		/// <summary>
		/// COMMA and timePeriod each return null when this node has no such child. The period is
		/// its own subtree, so the consumer must visit it to get its value.
		/// </summary>
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public TimePeriodContext timePeriod() {
			return GetRuleContext<TimePeriodContext>(0);
		}
		/// <summary>
		/// Returns every direct block child in source order; the array length tells a consumer how
		/// many branches were written.
		/// </summary>
		public ConditionalBlockContext[] conditionalBlock() {
			return GetRuleContexts<ConditionalBlockContext>();
		}
		public ConditionalBlockContext conditionalBlock(int i) {
			return GetRuleContext<ConditionalBlockContext>(i);
		}
		public WhenThenContext(ConditionalStatementContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterWhenThen(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitWhenThen(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWhenThen(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Takes a time period and one block and ends with END_WAIT. It has no condition and no ELSE,
	/// so conditionalBlock() returns a single context, not an array.
	/// </summary>
	public class WaitThenContext : ConditionalStatementContext {
		public ITerminalNode WAIT() { return GetToken(15, 0); }
		public ITerminalNode THEN() { return GetToken(16, 0); }
		public ITerminalNode END_WAIT() { return GetToken(20, 0); }
		public TimePeriodContext timePeriod() {
			return GetRuleContext<TimePeriodContext>(0);
		}
		public ConditionalBlockContext conditionalBlock() {
			return GetRuleContext<ConditionalBlockContext>(0);
		}
		public WaitThenContext(ConditionalStatementContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterWaitThen(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitWaitThen(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWaitThen(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// The only conditional form with a booleanExpression child; the expression subtree must be
	/// evaluated before deciding whether to run conditionalBlock().
	/// </summary>
	public class IfThenContext : ConditionalStatementContext {
		public ITerminalNode IF() { return GetToken(14, 0); }
		public ITerminalNode THEN() { return GetToken(16, 0); }
		public ITerminalNode END_IF() { return GetToken(21, 0); }
		public BooleanExpressionContext booleanExpression() {
			return GetRuleContext<BooleanExpressionContext>(0);
		}
		public ConditionalBlockContext conditionalBlock() {
			return GetRuleContext<ConditionalBlockContext>(0);
		}
		public IfThenContext(ConditionalStatementContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterIfThen(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitIfThen(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIfThen(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Same statement and SEMI layout as ScriptContext, but a separate type, so a listener can tell
	/// nested statements from top-level ones through EnterConditionalBlock and
	/// ExitConditionalBlock.
	/// </summary>
	public class ConditionalBlockContext : ParserRuleContext {
		/// <summary>
		/// Direct children only; a block nested inside one of these statements must be walked
		/// through its own ConditionalBlockContext.
		/// </summary>
		public StatementContext[] statement() {
			return GetRuleContexts<StatementContext>();
		}
		public StatementContext statement(int i) {
			return GetRuleContext<StatementContext>(i);
		}
		public ITerminalNode[] SEMI() { return GetTokens(PluginScriptParser.SEMI); }
		public ITerminalNode SEMI(int i) {
			return GetToken(PluginScriptParser.SEMI, i);
		}
		public ConditionalBlockContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 7; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterConditionalBlock(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitConditionalBlock(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitConditionalBlock(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// A rule with one alternative, so it is not split into labeled subclasses. It is built with
	/// its parent directly and has no CopyFrom.
	/// </summary>
	public class RedirectProcedureContext : ParserRuleContext {
		/// <summary>
		/// Token type 2 as a literal number; the string argument comes from stringParameter(),
		/// which must be visited to get its value.
		/// </summary>
		public ITerminalNode REDIRECT_TO_URL() { return GetToken(2, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public RedirectProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 8; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterRedirectProcedure(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitRedirectProcedure(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRedirectProcedure(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Labeled base for target procedures, which is why
	/// ProceduralStatementContext.targetProcedure() returns this type rather than a concrete one.
	/// </summary>
	public class TargetProcedureContext : ParserRuleContext {
		public TargetProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 9; } }
		public TargetProcedureContext() { }
		public virtual void CopyFrom(TargetProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Takes no argument, so apart from its tokens the node carries nothing, and a consumer only
	/// needs to see that it occurred.
	/// </summary>
	public class SetLoggedInBookmarkTargetContext : TargetProcedureContext {
		public ITerminalNode SET_LOGGED_IN_BOOKMARK_TARGET() { return GetToken(1, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public SetLoggedInBookmarkTargetContext(TargetProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterSetLoggedInBookmarkTarget(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitSetLoggedInBookmarkTarget(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSetLoggedInBookmarkTarget(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Labeled base for element lookups. It is used both as a function statement and as the
	/// condition of WhenThenContext, so one visitor method per subclass serves both places.
	/// </summary>
	public class FindFunctionsContext : ParserRuleContext {
		public FindFunctionsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 10; } }
		public FindFunctionsContext() { }
		public virtual void CopyFrom(FindFunctionsContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Looks elements up by tag. COMMA and elementIndex return null when no index follows the tag
	/// string, so a consumer has to choose a default position in that case.
	/// </summary>
	public class FindByTagContext : FindFunctionsContext {
		public ITerminalNode FIND_BY_TAG() { return GetToken(PluginScriptParser.FIND_BY_TAG, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		public FindByTagContext(FindFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindByTag(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindByTag(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindByTag(this);
			else return visitor.VisitChildren(this);
		}
	}
	public partial class FindByClassContext : FindFunctionsContext {
		/// <summary>
		/// Has the same accessor set as FindByTagContext, differing only in the leading token, and
		/// is declared partial. The listener hooks below call EnterFindByClass and ExitFindByClass.
		/// </summary>
		public ITerminalNode FIND_BY_CLASS() { return GetToken(PluginScriptParser.FIND_BY_CLASS, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// COMMA and elementIndex are null when no index follows, as in FindByTagContext.
		/// </summary>
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		public FindByClassContext(FindFunctionsContext context) { CopyFrom(context); }
		/// <summary>
		/// As elsewhere, a listener that is not an IPluginScriptListener gets no callback for this
		/// node.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindByClass(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindByClass(this);
		}
	}
}
} // namespace CalmeMex.DomainSpecificLanguages.PluginScript
