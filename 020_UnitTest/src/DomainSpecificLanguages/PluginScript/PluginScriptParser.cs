/*
 * Builds the parse-tree node types for a group of PluginScript statements: setting element values,
 * logging and alerts, bookmark commit steps, overlays and directives. Rule-level contexts carry a
 * RuleIndex and a typed CopyFrom. Labeled subclasses are filled from such a node through CopyFrom
 * and expose accessors that find their token and sub-rule children by type and position. During a
 * tree walk, EnterRule and ExitRule forward to IPluginScriptListener. Accept forwards to
 * IPluginScriptVisitor and falls back to VisitChildren for any other visitor. The accessors read
 * only the node's children, so they return useful results only once those children have been
 * attached.
 */
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 1591
#pragma warning disable 419

using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace CalmeMex.DomainSpecificLanguages.PluginScript {
using System.CodeDom.Compiler;

public partial class PluginScriptParser : Parser {

	public partial class DoClickContext : InvokeEventProcedureContext {
		/// <summary>
		/// A tree walker calls this on reaching the node. The as-cast turns a listener that does
		/// not implement IPluginScriptListener into a silent no-op instead of an exception, so
		/// generic listeners can walk the same tree.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterDoClick(this);
		}
		/// <summary>
		/// The walker calls this after it has finished the node's subtree, so an ExitDoClick
		/// handler can rely on the callbacks for the nested children having already run.
		/// </summary>
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitDoClick(this);
		}
		/// <summary>
		/// Double dispatch: a PluginScript visitor gets the DoClick-specific method and its return
		/// value. Any other visitor falls back to VisitChildren, so the result then comes from that
		/// visitor's generic aggregation of child results.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDoClick(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule-level node for the element-setting procedures. It has no listener or visitor hooks of
	/// its own; the labeled subclasses below carry the accessors and dispatch for the concrete
	/// alternatives.
	/// </summary>
	public class SetElementProcedureContext : ParserRuleContext {
		/// <summary>
		/// Links the node to its parent context and records the state number from which the rule
		/// was invoked.
		/// </summary>
		public SetElementProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Fixed rule number the runtime uses to find this rule in the parser's rule tables, for
		/// example to print its name in a tree string. It must stay in step with those tables.
		/// </summary>
		public override int RuleIndex { get { return 19; } }
		/// <summary>
		/// The labeled subclasses depend on this: their constructors implicitly call this
		/// parameterless base constructor and then fill the node through CopyFrom, so removing it
		/// would stop them compiling.
		/// </summary>
		public SetElementProcedureContext() { }
		/// <summary>
		/// Typed overload that hands off to ParserRuleContext.CopyFrom, which carries over the
		/// parent link, invoking state and start and stop tokens from the node passed in.
		/// </summary>
		public virtual void CopyFrom(SetElementProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Alternative taking an element and one string argument between parentheses, with a comma
	/// token among its children.
	/// </summary>
	public class SetUnsimulatedValueContext : SetElementProcedureContext {
		/// <summary>
		/// The literal 39 is the token type looked for among this node's direct children. GetToken
		/// returns the first match (index 0), or null when none exists, so the literal has to equal
		/// the type the lexer assigns to this keyword.
		/// </summary>
		public ITerminalNode SET_UNSIMULATED_VALUE() { return GetToken(39, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Returns the first ElementContext child, or null if the node has none, so handlers should
		/// check it before dereferencing.
		/// </summary>
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Turns the rule-level node into this labeled node. The implicit base() call runs first,
		/// then CopyFrom transfers the parent link, invoking state and token range from the node
		/// passed in.
		/// </summary>
		public SetUnsimulatedValueContext(SetElementProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterSetUnsimulatedValue(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitSetUnsimulatedValue(this);
		}
		/// <summary>
		/// A PluginScript visitor receives VisitSetUnsimulatedValue's result directly. Whether the
		/// element and string children are visited then depends on that method.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSetUnsimulatedValue(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Alternative whose arguments are all string parameters. It exposes them both as an array and
	/// by position, and exposes its commas the same way.
	/// </summary>
	public class FillPasswordCharacterSelectionInputContext : SetElementProcedureContext {
		public ITerminalNode FILL_PASSWORD_CHARACTER_SELECTION_INPUT() { return GetToken(3, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Collects the StringParameterContext children in source order. For a node holding three
		/// parameters this is a three-element array.
		/// </summary>
		public StringParameterContext[] stringParameter() {
			return GetRuleContexts<StringParameterContext>();
		}
		/// <summary>
		/// Counts only StringParameterContext children, so i is a position among the parameters and
		/// not among all children. With three parameters, i = 2 gives the last one and i = 3 gives
		/// null.
		/// </summary>
		public StringParameterContext stringParameter(int i) {
			return GetRuleContext<StringParameterContext>(i);
		}
		/// <summary>
		/// Comma tokens in source order. COMMA(i) indexes the same sequence and returns null past
		/// its end.
		/// </summary>
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FillPasswordCharacterSelectionInputContext(SetElementProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFillPasswordCharacterSelectionInput(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFillPasswordCharacterSelectionInput(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFillPasswordCharacterSelectionInput(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Has the same accessors as SetUnsimulatedValueContext and SetValueContext. Only the keyword's
	/// token type and the callback names differ, so a listener tells the three apart by which Enter
	/// or Exit method fires.
	/// </summary>
	public class SetTextContext : SetElementProcedureContext {
		/// <summary>
		/// Token type 40 separates this keyword from those of SetValue (38) and SetUnsimulatedValue
		/// (39). If this literal and the lexer's type for the keyword disagree, SET_TEXT() returns
		/// null.
		/// </summary>
		public ITerminalNode SET_TEXT() { return GetToken(40, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public SetTextContext(SetElementProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterSetText(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitSetText(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSetText(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class SetValueContext : SetElementProcedureContext {
		public ITerminalNode SET_VALUE() { return GetToken(38, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Same construction as the sibling alternatives: the implicit base() call runs first, then
		/// CopyFrom transfers the parent link, invoking state and token range.
		/// </summary>
		public SetValueContext(SetElementProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterSetValue(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitSetValue(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSetValue(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule node without labeled alternatives. The parser builds it directly through the
	/// parent/invokingState constructor, and it has neither a parameterless constructor nor
	/// CopyFrom.
	/// </summary>
	public class LoggingProcedureContext : ParserRuleContext {
		/// <summary>
		/// Returns null unless a LogProcedureContext child is present. Check this together with
		/// alertProcedure() to see which kind of child the node holds.
		/// </summary>
		public LogProcedureContext logProcedure() {
			return GetRuleContext<LogProcedureContext>(0);
		}
		public AlertProcedureContext alertProcedure() {
			return GetRuleContext<AlertProcedureContext>(0);
		}
		public LoggingProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 20; } }
		/// <summary>
		/// Unlike the rule-level bases with labeled subclasses, this node dispatches its own
		/// callbacks. A PluginScript listener therefore sees EnterLoggingProcedure before any
		/// callbacks of the nested log or alert node.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterLoggingProcedure(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitLoggingProcedure(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLoggingProcedure(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule-level base for the bookmark procedures below. Like SetElementProcedureContext, it
	/// supplies the parameterless constructor and typed CopyFrom that its labeled subclasses use.
	/// </summary>
	public class CommitProcedureContext : ParserRuleContext {
		public CommitProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 21; } }
		public CommitProcedureContext() { }
		public virtual void CopyFrom(CommitProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Takes no arguments: only the keyword and the two parenthesis tokens are exposed, so a
	/// handler acts on the node being present.
	/// </summary>
	public class UpdateBookmarkContext : CommitProcedureContext {
		/// <summary>
		/// Token type 13 identifies this keyword among the node's children. A missing match gives
		/// null.
		/// </summary>
		public ITerminalNode UPDATE_BOOKMARK() { return GetToken(13, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public UpdateBookmarkContext(CommitProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterUpdateBookmark(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitUpdateBookmark(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUpdateBookmark(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Same accessor shape as UpdateBookmarkContext. It is told apart by token type 9 and by its
	/// own Enter, Exit and Visit callbacks.
	/// </summary>
	public class PromptUpdateBookmarkContext : CommitProcedureContext {
		public ITerminalNode PROMPT_UPDATE_BOOKMARK() { return GetToken(9, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public PromptUpdateBookmarkContext(CommitProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterPromptUpdateBookmark(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitPromptUpdateBookmark(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPromptUpdateBookmark(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Argument-free bookmark alternative keyed on token type 12. A handler reacts to the callback
	/// alone, because the node carries no operands.
	/// </summary>
	public class CommitBookmarkUpdateContext : CommitProcedureContext {
		public ITerminalNode COMMIT_BOOKMARK_UPDATE() { return GetToken(12, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public CommitBookmarkUpdateContext(CommitProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterCommitBookmarkUpdate(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitCommitBookmarkUpdate(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCommitBookmarkUpdate(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// The four bookmark variants differ only in keyword token type (10, 12, 9 and 13) and callback
	/// names. Their parenthesis accessors share the LPAREN and RPAREN constants.
	/// </summary>
	public class StashBookmarkUpdateContext : CommitProcedureContext {
		public ITerminalNode STASH_BOOKMARK_UPDATE() { return GetToken(10, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public StashBookmarkUpdateContext(CommitProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterStashBookmarkUpdate(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitStashBookmarkUpdate(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStashBookmarkUpdate(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule-level base for the log alternatives, populated into LogInfoContext or LogErrorContext
	/// through the parameterless constructor and CopyFrom.
	/// </summary>
	public class LogProcedureContext : ParserRuleContext {
		public LogProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 22; } }
		public LogProcedureContext() { }
		public virtual void CopyFrom(LogProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Takes a single string argument. LogErrorContext has identical accessors under token type 25,
	/// so the level is known only from which class or callback is reached.
	/// </summary>
	public class LogInfoContext : LogProcedureContext {
		public ITerminalNode LOG_INFO() { return GetToken(24, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Returns the first StringParameterContext child, or null if the node has none.
		/// </summary>
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public LogInfoContext(LogProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterLogInfo(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitLogInfo(this);
		}
		/// <summary>
		/// A PluginScript visitor receives VisitLogInfo's value directly. Whether the nested string
		/// parameter is visited is up to that method.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLogInfo(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Mirror of LogInfoContext; only the keyword's token type, 25, and the Error-named callbacks
	/// differ.
	/// </summary>
	public class LogErrorContext : LogProcedureContext {
		public ITerminalNode LOG_ERROR() { return GetToken(25, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public LogErrorContext(LogProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterLogError(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitLogError(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLogError(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule-level base for the alert alternative, filled through the parameterless constructor and
	/// CopyFrom like the other bases here.
	/// </summary>
	public class AlertProcedureContext : ParserRuleContext {
		public AlertProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 23; } }
		public AlertProcedureContext() { }
		public virtual void CopyFrom(AlertProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Exposes both a message and a caption through separate rule contexts. COMMA() and
	/// alertCaption() return null when the node holds no comma or caption child, so a handler must
	/// check before reading the caption.
	/// </summary>
	public class AlertContext : AlertProcedureContext {
		public ITerminalNode ALERT() { return GetToken(8, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Returns the AlertMessageContext child, whose own stringParameter() holds the text. The
		/// text is therefore one level deeper than in the log contexts.
		/// </summary>
		public AlertMessageContext alertMessage() {
			return GetRuleContext<AlertMessageContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public AlertCaptionContext alertCaption() {
			return GetRuleContext<AlertCaptionContext>(0);
		}
		public AlertContext(AlertProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterAlert(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitAlert(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAlert(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Wraps one string parameter in its own rule. Listeners and visitors thus get separate
	/// AlertMessage and AlertCaption callbacks for the two alert arguments, even though both hold
	/// the same child type.
	/// </summary>
	public class AlertMessageContext : ParserRuleContext {
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public AlertMessageContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Rule number 24 keeps this wrapper distinct from AlertCaptionContext (25) in rule-name
		/// lookups, although both have the same structure.
		/// </summary>
		public override int RuleIndex { get { return 24; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterAlertMessage(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitAlertMessage(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAlertMessage(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Caption counterpart of AlertMessageContext: one string parameter, reached through its own
	/// Enter, Exit and Visit callbacks.
	/// </summary>
	public class AlertCaptionContext : ParserRuleContext {
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public AlertCaptionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 25; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterAlertCaption(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitAlertCaption(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAlertCaption(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule-level base for the overlay alternatives, populated into ShowOverlayContext or
	/// HideOverlayContext through CopyFrom.
	/// </summary>
	public class OverlayProcedureContext : ParserRuleContext {
		public OverlayProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 26; } }
		public OverlayProcedureContext() { }
		public virtual void CopyFrom(OverlayProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Takes one string argument. HideOverlayContext below takes none, so handlers for the two
	/// differ in whether stringParameter() is available at all.
	/// </summary>
	public class ShowOverlayContext : OverlayProcedureContext {
		/// <summary>
		/// Token type 26 identifies the show keyword, and HIDE_OVERLAY() uses 27. Each must match
		/// the lexer's types, or the accessor returns null.
		/// </summary>
		public ITerminalNode SHOW_OVERLAY() { return GetToken(26, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public ShowOverlayContext(OverlayProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterShowOverlay(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitShowOverlay(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitShowOverlay(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Argument-free alternative: only the keyword and the parenthesis tokens can be read.
	/// </summary>
	public class HideOverlayContext : OverlayProcedureContext {
		public ITerminalNode HIDE_OVERLAY() { return GetToken(27, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public HideOverlayContext(OverlayProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterHideOverlay(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitHideOverlay(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitHideOverlay(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Rule node holding directive children, created directly through the parent/invokingState
	/// constructor. It has no labeled alternatives.
	/// </summary>
	public class DirectivesContext : ParserRuleContext {
		/// <summary>
		/// onErrorDirective() and runWhenDirective() each search independently and return null when
		/// the node has no such child, so a handler should test both rather than assume one is set.
		/// </summary>
		public OnErrorDirectiveContext onErrorDirective() {
			return GetRuleContext<OnErrorDirectiveContext>(0);
		}
		public RunWhenDirectiveContext runWhenDirective() {
			return GetRuleContext<RunWhenDirectiveContext>(0);
		}
		public DirectivesContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Rule number 27 is the last index used in this group. A lookup of the rule name through
		/// it must hit the directives entry in the parser's tables.
		/// </summary>
		public override int RuleIndex { get { return 27; } }
		public override void EnterRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterDirectives(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitDirectives(this);
		}
		/// <summary>
		/// Gives PluginScript visitors VisitDirectives. Other visitors fall back to VisitChildren,
		/// which reaches the directive children in order.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDirectives(this);
			else return visitor.VisitChildren(this);
		}
	}
}
} // namespace CalmeMex.DomainSpecificLanguages.PluginScript
