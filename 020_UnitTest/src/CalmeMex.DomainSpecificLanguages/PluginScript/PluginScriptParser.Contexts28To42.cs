namespace CalmeMex.DomainSpecificLanguages.PluginScript {
    using System;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Atn;
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;
    using DFA = Antlr4.Runtime.Dfa.DFA;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
    [System.CLSCompliant(false)]
    public partial class PluginScriptParser : Parser {
        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public new partial class OnErrorDirectiveContext : ParserRuleContext {
            public OnErrorDirectiveContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 28; } }

            public OnErrorDirectiveContext() { }
            public virtual void CopyFrom(OnErrorDirectiveContext context) {
                base.CopyFrom(context);
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class OnErrorContext : OnErrorDirectiveContext {
            public ITerminalNode ON_ERROR() { return GetToken(31, 0); }
            public ITerminalNode TERMINATE() { return GetToken(32, 0); }
            public ITerminalNode CONTINUE() { return GetToken(33, 0); }
            public ITerminalNode ALERT_USER() { return GetToken(34, 0); }
            public OnErrorContext(OnErrorDirectiveContext context) { CopyFrom(context); }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterOnError(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitOnError(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitOnError(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public new partial class RunWhenDirectiveContext : ParserRuleContext {
            public RunWhenDirectiveContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 29; } }

            public RunWhenDirectiveContext() { }
            public virtual void CopyFrom(RunWhenDirectiveContext context) {
                base.CopyFrom(context);
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class RunWhenContext : RunWhenDirectiveContext {
            public ITerminalNode RUN_WHEN() { return GetToken(35, 0); }
            public ITerminalNode DOCUMENT_COMPLETE() { return GetToken(36, 0); }
            public ITerminalNode NAVIGATE_COMPLETE() { return GetToken(37, 0); }
            public RunWhenContext(RunWhenDirectiveContext context) { CopyFrom(context); }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterRunWhen(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitRunWhen(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitRunWhen(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public new partial class AssignmentStatementContext : ParserRuleContext {
            public AssignmentStatementContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 30; } }

            public AssignmentStatementContext() { }
            public virtual void CopyFrom(AssignmentStatementContext context) {
                base.CopyFrom(context);
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class AssignElementContext : AssignmentStatementContext {
            public ElementContext element() {
                return GetRuleContext<ElementContext>(0);
            }
            public ITerminalNode ASSIGN() { return GetToken(PluginScriptParser.ASSIGN, 0); }
            public ExpressionContext expression() {
                return GetRuleContext<ExpressionContext>(0);
            }
            public AssignElementContext(AssignmentStatementContext context) { CopyFrom(context); }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterAssignElement(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitAssignElement(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitAssignElement(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class AttributeContext : ParserRuleContext {
            public BookmarkAttributeContext bookmarkAttribute() {
                return GetRuleContext<BookmarkAttributeContext>(0);
            }
            public AttributeContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 31; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterAttribute(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitAttribute(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitAttribute(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class BookmarkAttributeContext : ParserRuleContext {
            public ITerminalNode TITLE() { return GetToken(PluginScriptParser.TITLE, 0); }
            public ITerminalNode USERNAME() { return GetToken(PluginScriptParser.USERNAME, 0); }
            public ITerminalNode PASSWORD() { return GetToken(PluginScriptParser.PASSWORD, 0); }
            public ITerminalNode NOTES() { return GetToken(PluginScriptParser.NOTES, 0); }
            public ITerminalNode ENC1() { return GetToken(PluginScriptParser.ENC1, 0); }
            public ITerminalNode ENC2() { return GetToken(PluginScriptParser.ENC2, 0); }
            public ITerminalNode ENC3() { return GetToken(PluginScriptParser.ENC3, 0); }
            public ITerminalNode NEWPASSWORD() { return GetToken(PluginScriptParser.NEWPASSWORD, 0); }
            public BookmarkAttributeContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 32; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterBookmarkAttribute(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitBookmarkAttribute(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitBookmarkAttribute(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class StringParameterContext : ParserRuleContext {
            public StringConstantContext stringConstant() {
                return GetRuleContext<StringConstantContext>(0);
            }
            public ElementContext element() {
                return GetRuleContext<ElementContext>(0);
            }
            public AttributeContext attribute() {
                return GetRuleContext<AttributeContext>(0);
            }
            public StringParameterContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 33; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterStringParameter(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitStringParameter(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitStringParameter(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class ExpressionContext : ParserRuleContext {
            public VariableContext variable() {
                return GetRuleContext<VariableContext>(0);
            }
            public FunctionStatementContext functionStatement() {
                return GetRuleContext<FunctionStatementContext>(0);
            }
            public ConstantContext constant() {
                return GetRuleContext<ConstantContext>(0);
            }
            public ExpressionContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 34; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterExpression(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitExpression(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitExpression(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class ElementContext : ParserRuleContext {
            public VariableContext variable() {
                return GetRuleContext<VariableContext>(0);
            }
            public ElementContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 35; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterElement(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitElement(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitElement(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class VariableContext : ParserRuleContext {
            public IdentifierContext identifier() {
                return GetRuleContext<IdentifierContext>(0);
            }
            public VariableContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 36; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterVariable(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitVariable(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitVariable(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class TimePeriodContext : ParserRuleContext {
            public UnsignedIntegerContext unsignedInteger() {
                return GetRuleContext<UnsignedIntegerContext>(0);
            }
            public TimePeriodContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 37; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterTimePeriod(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitTimePeriod(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitTimePeriod(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class ElementIndexContext : ParserRuleContext {
            public UnsignedIntegerContext unsignedInteger() {
                return GetRuleContext<UnsignedIntegerContext>(0);
            }
            public ElementIndexContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 38; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterElementIndex(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitElementIndex(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitElementIndex(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class IdentifierContext : ParserRuleContext {
            public ITerminalNode IDENT() { return GetToken(PluginScriptParser.IDENT, 0); }
            public IdentifierContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 39; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterIdentifier(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitIdentifier(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitIdentifier(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class ConstantContext : ParserRuleContext {
            public UnsignedIntegerContext unsignedInteger() {
                return GetRuleContext<UnsignedIntegerContext>(0);
            }
            public StringConstantContext stringConstant() {
                return GetRuleContext<StringConstantContext>(0);
            }
            public ConstantContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 40; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterConstant(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitConstant(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitConstant(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class UnsignedIntegerContext : ParserRuleContext {
            public UnsignedIntegerContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 41; } }

            public UnsignedIntegerContext() { }
            public virtual void CopyFrom(UnsignedIntegerContext context) {
                base.CopyFrom(context);
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class IntegerContext : UnsignedIntegerContext {
            public ITerminalNode INT() { return GetToken(PluginScriptParser.INT, 0); }
            public IntegerContext(UnsignedIntegerContext context) { CopyFrom(context); }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterInteger(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitInteger(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitInteger(this);
                else return visitor.VisitChildren(this);
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
        public partial class StringConstantContext : ParserRuleContext {
            public ITerminalNode STRING_LITERAL() { return GetToken(PluginScriptParser.STRING_LITERAL, 0); }
            public StringConstantContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return 42; } }
            public override void EnterRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.EnterStringConstant(this);
            }
            public override void ExitRule(IParseTreeListener listener) {
                IPluginScriptListener typedListener = listener as IPluginScriptListener;
                if (typedListener != null) typedListener.ExitStringConstant(this);
            }
            public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
                IPluginScriptVisitor<TResult> typedVisitor = visitor as IPluginScriptVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitStringConstant(this);
                else return visitor.VisitChildren(this);
            }
        }
    }
} // namespace CalmeMex.DomainSpecificLanguages.PluginScript
