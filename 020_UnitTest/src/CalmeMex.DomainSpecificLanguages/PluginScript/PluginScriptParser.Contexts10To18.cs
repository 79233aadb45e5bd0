/*
 * Defines the typed parse-tree nodes for several rules of the plugin script grammar: element
 * lookups, script injection, form flagging, found and not-found tests, string-wrapping name and
 * value rules, and submit and click events. The alternative and wrapper classes expose accessors
 * that fetch token and sub-rule children by type and position, and these return null when a child
 * is absent. Rules with several alternatives have a base context, and each alternative class is
 * built from a general context of that rule through CopyFrom. Listeners reach nodes through
 * EnterRule and ExitRule during a tree walk, and visitors reach them through Accept. A listener
 * that is not an IPluginScriptListener gets no callback, and a visitor that is not an
 * IPluginScriptVisitor falls back to walking the children.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

namespace CalmeMex.DomainSpecificLanguages.PluginScript {
#pragma warning disable 419
public partial class PluginScriptParser : Parser {
    public partial class FindByClassContext : FindFunctionsContext {
        /// <summary>
        /// Double dispatch: a visitor that implements IPluginScriptVisitor gets VisitFindByClass
        /// with this node. Any other visitor falls back to VisitChildren, which visits the children
        /// and combines their results by that visitor's own rules, so no class-specific handling
        /// happens.
        /// </summary>
        public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
            IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
            if (typedVisitor != null) return typedVisitor.VisitFindByClass(this);
            else return visitor.VisitChildren(this);
        }
    }
    /// <summary>
    /// Lookup alternative that takes a type name plus optional value and index parts. Which
    /// optional parts were written shows up as null or non-null returns from elementValue and
    /// elementIndex.
    /// </summary>
    public class FindInputByTypeContext : FindFunctionsContext {
		/// <summary>
		/// Token accessors return the first child terminal of the given token type, or null when
		/// the node has none, for example when error recovery left a parenthesis out of the tree.
		/// </summary>
		public ITerminalNode FIND_INPUT_BY_TYPE() { return GetToken(PluginScriptParser.FIND_INPUT_BY_TYPE, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Returns the first TypeNameContext child or null. Callers reading its string should check
		/// for null, because malformed input can leave the child out.
		/// </summary>
		public TypeNameContext typeName() {
			return GetRuleContext<TypeNameContext>(0);
		}
		/// <summary>
		/// Returns the comma terminals among the children, in source order.
		/// </summary>
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		/// <summary>
		/// The indexed form counts only comma tokens, starting at zero, and returns null when i is
		/// past the last one. For example, COMMA(1) on a node with a single comma is null.
		/// </summary>
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		/// <summary>
		/// Optional part: null when the input gave no value, so a visitor must treat a null return
		/// as an absent value and not as an empty one.
		/// </summary>
		public ElementValueContext elementValue() {
			return GetRuleContext<ElementValueContext>(0);
		}
		/// <summary>
		/// Optional index part, likewise null when it was not written. elementValue and
		/// elementIndex look up by context type, so each finds its own child whichever of the two
		/// is present.
		/// </summary>
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		/// <summary>
		/// Builds the alternative from the general context of this rule. CopyFrom takes over its
		/// parent link, invoking state, start and stop tokens and children, so the new node sits in
		/// the tree where the general one was.
		/// </summary>
		public FindInputByTypeContext(FindFunctionsContext context) { CopyFrom(context); }
		/// <summary>
		/// Called by a tree walker when it reaches this node. A listener that does not implement
		/// IPluginScriptListener gets no callback at all, and no error is raised.
		/// </summary>
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindInputByType(this);
		}
		/// <summary>
		/// The exit callback comes after the walker has finished all children of this node, so work
		/// done for the children is already complete when it runs.
		/// </summary>
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindInputByType(this);
		}
		/// <summary>
		/// Typed visitors get VisitFindInputByType; any other visitor only walks the children.
		/// </summary>
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindInputByType(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Lookup alternative with one string parameter and an optional index part.
	/// </summary>
	public class FindBySelectorContext : FindFunctionsContext {
		public ITerminalNode FIND_BY_SELECTOR() { return GetToken(PluginScriptParser.FIND_BY_SELECTOR, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Returns only the first comma or null; unlike the lookups that return a comma array, this
		/// one has no indexed overload.
		/// </summary>
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		/// <summary>
		/// Null when the input carries no index, so a lookup without an index must be handled as
		/// its own case.
		/// </summary>
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		/// <summary>
		/// This is the same copy step the other alternatives use. Without it the node would have no
		/// children, and every accessor would return null.
		/// </summary>
		public FindBySelectorContext(FindFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindBySelector(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindBySelector(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindBySelector(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Lookup alternative that takes only a string parameter; it has no comma or index accessor.
	/// </summary>
	public class FindByIdContext : FindFunctionsContext {
		public ITerminalNode FIND_BY_ID() { return GetToken(41, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// The lookup text sits inside a StringParameterContext child rather than in a bare token,
		/// so readers take it through this node.
		/// </summary>
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FindByIdContext(FindFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindById(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindById(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindById(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// The most detailed lookup alternative: a tag name, with type name, value and index parts,
	/// each held in its own child rule.
	/// </summary>
	public class FindByTypeContext : FindFunctionsContext {
		public ITerminalNode FIND_BY_TYPE() { return GetToken(PluginScriptParser.FIND_BY_TYPE, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Tag name child, or null when it is absent from the tree.
		/// </summary>
		public TagNameContext tagName() {
			return GetRuleContext<TagNameContext>(0);
		}
		/// <summary>
		/// Several commas can appear here. Check each part's accessor for null rather than
		/// reasoning from comma positions.
		/// </summary>
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		public TypeNameContext typeName() {
			return GetRuleContext<TypeNameContext>(0);
		}
		/// <summary>
		/// Each of these accessors returns the first child of its own context type, so elementValue
		/// and elementIndex never return one another's child.
		/// </summary>
		public ElementValueContext elementValue() {
			return GetRuleContext<ElementValueContext>(0);
		}
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		public FindByTypeContext(FindFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindByType(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindByType(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindByType(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Lookup by a name string with an optional index, with the same child layout as
	/// FindBySelectorContext.
	/// </summary>
	public class FindByNameContext : FindFunctionsContext {
		public ITerminalNode FIND_BY_NAME() { return GetToken(42, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public ITerminalNode COMMA() { return GetToken(PluginScriptParser.COMMA, 0); }
		public ElementIndexContext elementIndex() {
			return GetRuleContext<ElementIndexContext>(0);
		}
		public FindByNameContext(FindFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFindByName(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFindByName(this);
		}
		/// <summary>
		/// Typed visitors get VisitFindByName; other visitors fall back to VisitChildren.
		/// </summary>
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFindByName(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base context for the script-injection rule. The two-argument constructor attaches the node
	/// to its parent and records the invoking state.
	/// </summary>
	public class InjectJavascriptContext : ParserRuleContext {
		public InjectJavascriptContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Reports this rule's position in the parser's rule tables. The value must stay in step
		/// with those tables, or rule-name lookups and error reports name the wrong rule.
		/// </summary>
		public override int RuleIndex { get { return 11; } }
		/// <summary>
		/// Parameterless constructor for alternatives, which then take their tree position from
		/// CopyFrom.
		/// </summary>
		public InjectJavascriptContext() { }
		/// <summary>
		/// Typed to this rule, so only contexts of the same rule can be copied into its
		/// alternatives. It defers entirely to ParserRuleContext.CopyFrom.
		/// </summary>
		public virtual void CopyFrom(InjectJavascriptContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Injection alternative: keyword, parentheses and one string parameter.
	/// </summary>
	public class JavascriptContext : InjectJavascriptContext {
		public ITerminalNode INJECT_JAVASCRIPT() { return GetToken(PluginScriptParser.INJECT_JAVASCRIPT, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public JavascriptContext(InjectJavascriptContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterJavascript(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitJavascript(this);
		}
		/// <summary>
		/// Typed visitors get VisitJavascript; because the base context has no Accept of its own
		/// here, this is where the dispatch for the rule happens.
		/// </summary>
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitJavascript(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base context for the flag-procedure rule, shared by the three flag alternatives below. It
	/// has no child accessors of its own.
	/// </summary>
	public class FlagProcedureContext : ParserRuleContext {
		public FlagProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Alternatives inherit this value, so every flag alternative reports the same rule.
		/// </summary>
		public override int RuleIndex { get { return 12; } }
		public FlagProcedureContext() { }
		public virtual void CopyFrom(FlagProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Flag alternative that takes a list of element children between the parentheses.
	/// </summary>
	public class FlagLoginFormContext : FlagProcedureContext {
		public ITerminalNode FLAG_LOGIN_FORM() { return GetToken(4, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		/// <summary>
		/// Returns all ElementContext children in source order. For example, with three elements
		/// written, the array has three entries and element(2) is the last one.
		/// </summary>
		public ElementContext[] element() {
			return GetRuleContexts<ElementContext>();
		}
		/// <summary>
		/// The indexed lookup counts only ElementContext children, so element(0) is the first
		/// element even though the keyword and parenthesis come before it. An index past the end
		/// returns null instead of throwing.
		/// </summary>
		public ElementContext element(int i) {
			return GetRuleContext<ElementContext>(i);
		}
		/// <summary>
		/// Comma terminals in source order. The indexed form returns null past the last comma.
		/// </summary>
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FlagLoginFormContext(FlagProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFlagLoginForm(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFlagLoginForm(this);
		}
		/// <summary>
		/// Dispatches to VisitFlagLoginForm, so a typed visitor can treat the three flag forms
		/// separately even though they share a base type.
		/// </summary>
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFlagLoginForm(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Same child layout as FlagLoginFormContext. Because element() is not on FlagProcedureContext,
	/// shared code that needs the elements must cast to each alternative.
	/// </summary>
	public class FlagPasswordChangeFormContext : FlagProcedureContext {
		public ITerminalNode FLAG_PASSWORD_CHANGE_FORM() { return GetToken(6, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext[] element() {
			return GetRuleContexts<ElementContext>();
		}
		public ElementContext element(int i) {
			return GetRuleContext<ElementContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FlagPasswordChangeFormContext(FlagProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFlagPasswordChangeForm(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFlagPasswordChangeForm(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFlagPasswordChangeForm(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Third flag alternative with the same element-list layout; it dispatches to its own Enter,
	/// Exit and Visit methods.
	/// </summary>
	public class FlagLoginFormNewContext : FlagProcedureContext {
		public ITerminalNode FLAG_LOGIN_FORM_NEW() { return GetToken(5, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext[] element() {
			return GetRuleContexts<ElementContext>();
		}
		public ElementContext element(int i) {
			return GetRuleContext<ElementContext>(i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(PluginScriptParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(PluginScriptParser.COMMA, i);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FlagLoginFormNewContext(FlagProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFlagLoginFormNew(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFlagLoginFormNew(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFlagLoginFormNew(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Rule with a single form, so it has no CopyFrom or parameterless constructor. It only wraps
	/// one found-functions child.
	/// </summary>
	public class BooleanExpressionContext : ParserRuleContext {
		/// <summary>
		/// Returns the found or not-found alternative as its base type. Callers tell the two apart
		/// by a type test or by letting Accept dispatch.
		/// </summary>
		public FoundFunctionsContext foundFunctions() {
			return GetRuleContext<FoundFunctionsContext>(0);
		}
		public BooleanExpressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// A fixed rule number tied to the parser's rule tables, like the other RuleIndex
		/// overrides.
		/// </summary>
		public override int RuleIndex { get { return 13; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterBooleanExpression(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitBooleanExpression(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitBooleanExpression(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base context for the found-functions rule, with FoundContext and NotFoundContext as its
	/// alternatives.
	/// </summary>
	public class FoundFunctionsContext : ParserRuleContext {
		public FoundFunctionsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 14; } }
		public FoundFunctionsContext() { }
		public virtual void CopyFrom(FoundFunctionsContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Positive test alternative: one element inside parentheses. element() returns null if the
	/// element child is absent.
	/// </summary>
	public class FoundContext : FoundFunctionsContext {
		public ITerminalNode FOUND() { return GetToken(22, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public FoundContext(FoundFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterFound(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitFound(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFound(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Negative test alternative with the same layout as FoundContext. Only the keyword accessor
	/// and the listener and visitor callbacks differ, so exchanging the two Visit handlers would
	/// invert the test.
	/// </summary>
	public class NotFoundContext : FoundFunctionsContext {
		public ITerminalNode NOT_FOUND() { return GetToken(23, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public NotFoundContext(FoundFunctionsContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterNotFound(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitNotFound(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNotFound(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Wraps a single string parameter so that a type name gets its own callbacks.
	/// FindInputByTypeContext and FindByTypeContext reach it through typeName().
	/// </summary>
	public class TypeNameContext : ParserRuleContext {
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public TypeNameContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 15; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterTypeName(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitTypeName(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTypeName(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Same single-string wrapper shape, used for values by the lookups that accept an optional
	/// value part.
	/// </summary>
	public class ElementValueContext : ParserRuleContext {
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public ElementValueContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 16; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterElementValue(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitElementValue(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitElementValue(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// String wrapper for tag names, reached from FindByTypeContext.tagName().
	/// </summary>
	public class TagNameContext : ParserRuleContext {
		public StringParameterContext stringParameter() {
			return GetRuleContext<StringParameterContext>(0);
		}
		public TagNameContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 17; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterTagName(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitTagName(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTagName(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base context for the event rule; DoSubmitContext and DoClickContext derive from it and are
	/// built through its CopyFrom.
	/// </summary>
	public class InvokeEventProcedureContext : ParserRuleContext {
		public InvokeEventProcedureContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 18; } }
		public InvokeEventProcedureContext() { }
		public virtual void CopyFrom(InvokeEventProcedureContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Submit alternative that takes one element; typed visitors get VisitDoSubmit, and listeners
	/// get EnterDoSubmit and ExitDoSubmit.
	/// </summary>
	public class DoSubmitContext : InvokeEventProcedureContext {
		public ITerminalNode DO_SUBMIT() { return GetToken(PluginScriptParser.DO_SUBMIT, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		public DoSubmitContext(InvokeEventProcedureContext context) { CopyFrom(context); }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.EnterDoSubmit(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IPluginScriptListener typedListener = listener as IPluginScriptListener;
			if (typedListener != null) typedListener.ExitDoSubmit(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDoSubmit(this);
			else return visitor.VisitChildren(this);
		}
	}
	public partial class DoClickContext : InvokeEventProcedureContext {
		/// <summary>
		/// Click alternative with the same keyword, parenthesis and single-element layout as
		/// DoSubmitContext. element() returns null when the element child is absent.
		/// </summary>
		public ITerminalNode DO_CLICK() { return GetToken(PluginScriptParser.DO_CLICK, 0); }
		public ITerminalNode LPAREN() { return GetToken(PluginScriptParser.LPAREN, 0); }
		public ElementContext element() {
			return GetRuleContext<ElementContext>(0);
		}
		public ITerminalNode RPAREN() { return GetToken(PluginScriptParser.RPAREN, 0); }
		/// <summary>
		/// Copies the general event context into this alternative, as the other alternatives do, so
		/// its accessors see the parsed children.
		/// </summary>
		public DoClickContext(InvokeEventProcedureContext context) { CopyFrom(context); }
	}
}
} // namespace CalmeMex.DomainSpecificLanguages.PluginScript
