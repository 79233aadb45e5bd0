/*
 * Parses part of the plugin script language with the ANTLR runtime. Each public method consumes
 * the tokens for one grammar rule and returns a context node for the parse tree. Rules call one
 * another, so that findFunctions, flagProcedure and the others descend into stringParameter,
 * element and elementIndex. Every rule pushes and pops its own context with EnterRule and
 * ExitRule, using the parser state it shares with the others: _ctx, State, _input and _errHandler.
 * Most alternatives are picked from one token of lookahead, _input.La(1), while two places in
 * findFunctions need Interpreter.AdaptivePredict. Recognition errors are caught inside each rule,
 * stored on the context and recovered from, so the caller gets a context back instead of that
 * exception.
 */
using System.CodeDom.Compiler;

using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;

using DFA = Antlr4.Runtime.Dfa.DFA;



namespace CalmeMex.DomainSpecificLanguages.PluginScript {
public partial class PluginScriptParser : Parser {

	/// <summary>
	/// Parses one of seven element-finding calls, chosen by the first token: type 41, type 42,
	/// FIND_INPUT_BY_TYPE, FIND_BY_TYPE, FIND_BY_CLASS, FIND_BY_TAG or FIND_BY_SELECTOR. Each
	/// alternative swaps _localctx for a labeled subclass such as FindByIdContext, so tree walkers
	/// can tell the forms apart.
	/// </summary>
	[RuleVersion(0)]
	public FindFunctionsContext findFunctions() {
		// The context is built against the caller's _ctx and the current State. Once an
		// alternative is chosen, it becomes the source for the labeled subclass.
		FindFunctionsContext _localctx = new FindFunctionsContext(_ctx, State);
		// Makes this context the current one, with state 20 and rule index 10. The finally block's
		// ExitRule must pair with this call to restore the parent.
		EnterRule(_localctx, 20, 10);
		try {
			// State records the current position in the parser's network, for error reporting and
			// prediction. Here it marks the decision made before the first token is read.
			State = 266;
			// Gives the error strategy a chance to resynchronize the token stream before the
			// decision reads La(1).
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 41:
				// _localctx is replaced before EnterOuterAlt, so the labeled context, not the
				// generic one, is the node attached to the tree and returned.
				_localctx = new FindByIdContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 177; Match(41);

				State = 178; Match(LPAREN);
				State = 179; stringParameter();
				State = 180; Match(RPAREN);
				}
				break;
			case 42:
				_localctx = new FindByNameContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 182; Match(42);

				State = 183; Match(LPAREN);
				State = 184; stringParameter();
				// An optional trailing index. A COMMA means an elementIndex follows, and RPAREN
				// means the argument list is complete. For example, ("x", 2) takes the COMMA
				// branch and ("x") takes the RPAREN branch, while any other token is a syntax
				// error.
				State = 188;
				_errHandler.Sync(this);
				switch (_input.La(1)) {
				case COMMA:
					{
					State = 186; Match(COMMA);
					State = 187; elementIndex();
					}
					break;
				case RPAREN:
					break;
				default:
					throw new NoViableAltException(this);
				}

				State = 190; Match(RPAREN);
				}
				break;
			case FIND_INPUT_BY_TYPE:
				_localctx = new FindInputByTypeContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 192; Match(FIND_INPUT_BY_TYPE);
				State = 193; Match(LPAREN);
				// Both alternatives below start with typeName, so one token cannot tell them
				// apart. Alternative 1 allows at most an index after the type, and alternative 2
				// requires an elementValue before its optional index.
				State = 208;
				_errHandler.Sync(this);
				// Decision 10 looks as far ahead as it needs to. For example, type, value and
				// index (three arguments) can only be alternative 2, because alternative 1 never
				// takes more than two.
				switch ( Interpreter.AdaptivePredict(_input,10,_ctx) ) {
				case 1:
					{
					State = 194; typeName();
					State = 198;
					_errHandler.Sync(this);
					switch (_input.La(1)) {
					case COMMA:
						{
						State = 196; Match(COMMA);
						State = 197; elementIndex();
						}
						break;
					case RPAREN:
						break;
					default:
						throw new NoViableAltException(this);
					}

					}
					break;
				case 2:
					{
					State = 200; typeName();
					State = 201; Match(COMMA);
					State = 202; elementValue();
					State = 206;
					_errHandler.Sync(this);
					switch (_input.La(1)) {
					case COMMA:
						{
						State = 204; Match(COMMA);
						State = 205; elementIndex();
						}
						break;
					case RPAREN:
						break;
					default:
						throw new NoViableAltException(this);
					}

					}
					break;
				}
				// Both predicted forms end on the same closing parenthesis.
				State = 210; Match(RPAREN);
				}
				break;
			case FIND_BY_TYPE:
				_localctx = new FindByTypeContext(_localctx);
				EnterOuterAlt(_localctx, 4);
				{
				State = 212; Match(FIND_BY_TYPE);
				State = 213; Match(LPAREN);
				// The same ambiguity as decision 10, but after a leading tagName.
				State = 232;
				_errHandler.Sync(this);
				// Decision 13 separates (tag, type[, index]) from (tag, type, value[, index]).
				// Four arguments can only be alternative 2.
				switch ( Interpreter.AdaptivePredict(_input,13,_ctx) ) {
				case 1:
					{
					State = 214; tagName();
					State = 215; Match(COMMA);
					State = 216; typeName();
					State = 220;
					_errHandler.Sync(this);
					switch (_input.La(1)) {
					case COMMA:
						{
						State = 218; Match(COMMA);
						State = 219; elementIndex();
						}
						break;
					case RPAREN:
						break;
					default:
						throw new NoViableAltException(this);
					}

					}
					break;
				case 2:
					{
					State = 222; tagName();
					State = 223; Match(COMMA);
					State = 224; typeName();
					State = 225; Match(COMMA);
					State = 226; elementValue();
					State = 230;
					_errHandler.Sync(this);
					switch (_input.La(1)) {
					case COMMA:
						{
						State = 228; Match(COMMA);
						State = 229; elementIndex();
						}
						break;
					case RPAREN:
						break;
					default:
						throw new NoViableAltException(this);
					}

					}
					break;
				}
				State = 234; Match(RPAREN);
				}
				break;
			case FIND_BY_CLASS:
				_localctx = new FindByClassContext(_localctx);
				EnterOuterAlt(_localctx, 5);
				{
				State = 236; Match(FIND_BY_CLASS);
				State = 237; Match(LPAREN);
				// FIND_BY_CLASS, FIND_BY_TAG and FIND_BY_SELECTOR all take this shape: one
				// stringParameter followed by the optional index.
				State = 238; stringParameter();
				State = 242;
				_errHandler.Sync(this);
				switch (_input.La(1)) {
				case COMMA:
					{
					State = 240; Match(COMMA);
					State = 241; elementIndex();
					}
					break;
				case RPAREN:
					break;
				default:
					throw new NoViableAltException(this);
				}

				State = 244; Match(RPAREN);
				}
				break;
			case FIND_BY_TAG:
				_localctx = new FindByTagContext(_localctx);
				EnterOuterAlt(_localctx, 6);
				{
				State = 246; Match(FIND_BY_TAG);
				State = 247; Match(LPAREN);
				State = 248; stringParameter();
				State = 252;
				_errHandler.Sync(this);
				switch (_input.La(1)) {
				case COMMA:
					{
					State = 250; Match(COMMA);
					State = 251; elementIndex();
					}
					break;
				case RPAREN:
					break;
				default:
					throw new NoViableAltException(this);
				}

				State = 254; Match(RPAREN);
				}
				break;
			case FIND_BY_SELECTOR:
				_localctx = new FindBySelectorContext(_localctx);
				EnterOuterAlt(_localctx, 7);
				{
				State = 256; Match(FIND_BY_SELECTOR);
				State = 257; Match(LPAREN);
				State = 258; stringParameter();
				State = 262;
				_errHandler.Sync(this);
				switch (_input.La(1)) {
				case COMMA:
					{
					State = 260; Match(COMMA);
					State = 261; elementIndex();
					}
					break;
				case RPAREN:
					break;
				default:
					throw new NoViableAltException(this);
				}

				State = 264; Match(RPAREN);
				}
				break;
			// A first token outside the seven handled ones ends up here, and the catch below
			// reports it.
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			// Storing the exception on the context lets tree consumers see that this node is
			// incomplete.
			_localctx.exception = re;
			// ReportError notifies the error listeners. Recover then skips tokens so that parsing
			// can continue after this rule.
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			// Runs on both the success and the error path, popping this context so that _ctx
			// points at the parent again.
			ExitRule();
		}
		// After an error, the returned context may be partial, with its exception field set.
		return _localctx;
	}

	/// <summary>
	/// Has a single form: INJECT_JAVASCRIPT, then one stringParameter in parentheses. The context
	/// is still swapped for the labeled JavascriptContext. With no lookahead switch, a wrong token
	/// is handled inside Match and the error strategy.
	/// </summary>
	[RuleVersion(0)]
	public InjectJavascriptContext injectJavascript() {
		InjectJavascriptContext _localctx = new InjectJavascriptContext(_ctx, State);
		EnterRule(_localctx, 22, 11);
		try {
			_localctx = new JavascriptContext(_localctx);
			EnterOuterAlt(_localctx, 1);
			{
			State = 268; Match(INJECT_JAVASCRIPT);
			State = 269; Match(LPAREN);
			State = 270; stringParameter();
			State = 271; Match(RPAREN);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Parses three form-flagging calls, chosen by token types 4, 5 and 6. Type 4 takes exactly
	/// four elements, type 5 takes four plus an optional fifth, and type 6 takes exactly five. So a
	/// four-element call is valid only with 4 or 5, and a five-element call only with 5 or 6.
	/// </summary>
	[RuleVersion(0)]
	public FlagProcedureContext flagProcedure() {
		FlagProcedureContext _localctx = new FlagProcedureContext(_ctx, State);
		EnterRule(_localctx, 24, 12);
		try {
			State = 313;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 4:
				_localctx = new FlagLoginFormContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 273; Match(4);
				State = 274; Match(LPAREN);
				State = 275; element();
				State = 276; Match(COMMA);
				State = 277; element();
				State = 278; Match(COMMA);
				State = 279; element();
				State = 280; Match(COMMA);
				State = 281; element();
				State = 282; Match(RPAREN);
				}
				break;
			case 5:
				_localctx = new FlagLoginFormNewContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 284; Match(5);
				State = 285; Match(LPAREN);
				State = 286; element();
				State = 287; Match(COMMA);
				State = 288; element();
				State = 289; Match(COMMA);
				State = 290; element();
				State = 291; Match(COMMA);
				State = 292; element();
				// The optional fifth element of the type 5 form. Five elements take the COMMA
				// branch, and four go straight to RPAREN.
				State = 296;
				_errHandler.Sync(this);
				switch (_input.La(1)) {
				case COMMA:
					{
					State = 294; Match(COMMA);
					State = 295; element();
					}
					break;
				case RPAREN:
					break;
				default:
					throw new NoViableAltException(this);
				}

				State = 298; Match(RPAREN);
				}
				break;
			case 6:
				_localctx = new FlagPasswordChangeFormContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 300; Match(6);
				State = 301; Match(LPAREN);
				State = 302; element();
				State = 303; Match(COMMA);
				State = 304; element();
				State = 305; Match(COMMA);
				State = 306; element();
				State = 307; Match(COMMA);
				State = 308; element();
				State = 309; Match(COMMA);
				State = 310; element();
				State = 311; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Has one alternative, which delegates to foundFunctions. On success its context holds exactly
	/// that one child.
	/// </summary>
	[RuleVersion(0)]
	public BooleanExpressionContext booleanExpression() {
		BooleanExpressionContext _localctx = new BooleanExpressionContext(_ctx, State);
		EnterRule(_localctx, 26, 13);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 315; foundFunctions();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Token 22 produces FoundContext and token 23 produces NotFoundContext. Both take one element
	/// in parentheses, so only the first token and the label differ.
	/// </summary>
	[RuleVersion(0)]
	public FoundFunctionsContext foundFunctions() {
		FoundFunctionsContext _localctx = new FoundFunctionsContext(_ctx, State);
		EnterRule(_localctx, 28, 14);
		try {
			State = 327;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 22:
				_localctx = new FoundContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 317; Match(22);
				State = 318; Match(LPAREN);
				State = 319; element();
				State = 320; Match(RPAREN);
				}
				break;
			case 23:
				_localctx = new NotFoundContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 322; Match(23);
				State = 323; Match(LPAREN);
				State = 324; element();
				State = 325; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Wraps stringParameter in its own context, so a type argument can be told apart in the tree
	/// from other string arguments with the same syntax.
	/// </summary>
	[RuleVersion(0)]
	public TypeNameContext typeName() {
		TypeNameContext _localctx = new TypeNameContext(_ctx, State);
		EnterRule(_localctx, 30, 15);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 329; stringParameter();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Like typeName, a separate context over stringParameter. It lets findFunctions and its
	/// listeners distinguish a value argument from a type or tag argument.
	/// </summary>
	[RuleVersion(0)]
	public ElementValueContext elementValue() {
		ElementValueContext _localctx = new ElementValueContext(_ctx, State);
		EnterRule(_localctx, 32, 16);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 331; stringParameter();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// A context over stringParameter marking the tag argument of the FIND_BY_TYPE forms.
	/// </summary>
	[RuleVersion(0)]
	public TagNameContext tagName() {
		TagNameContext _localctx = new TagNameContext(_ctx, State);
		EnterRule(_localctx, 34, 17);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 333; stringParameter();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// DO_CLICK and DO_SUBMIT each take one element in parentheses and get the labels
	/// DoClickContext and DoSubmitContext.
	/// </summary>
	[RuleVersion(0)]
	public InvokeEventProcedureContext invokeEventProcedure() {
		InvokeEventProcedureContext _localctx = new InvokeEventProcedureContext(_ctx, State);
		EnterRule(_localctx, 36, 18);
		try {
			State = 345;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case DO_CLICK:
				_localctx = new DoClickContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 335; Match(DO_CLICK);
				State = 336; Match(LPAREN);
				State = 337; element();
				State = 338; Match(RPAREN);
				}
				break;
			case DO_SUBMIT:
				_localctx = new DoSubmitContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 340; Match(DO_SUBMIT);
				State = 341; Match(LPAREN);
				State = 342; element();
				State = 343; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Token types 38, 40 and 39 each take an element and a string. Token type 3 takes three
	/// stringParameters and no element. Alternative numbers follow the case order, not the token
	/// values, so 40 is alternative 2 and 39 is alternative 3.
	/// </summary>
	[RuleVersion(0)]
	public SetElementProcedureContext setElementProcedure() {
		SetElementProcedureContext _localctx = new SetElementProcedureContext(_ctx, State);
		EnterRule(_localctx, 38, 19);
		try {
			State = 377;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 38:
				_localctx = new SetValueContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 347; Match(38);
				State = 348; Match(LPAREN);
				State = 349; element();
				State = 350; Match(COMMA);
				State = 351; stringParameter();
				State = 352; Match(RPAREN);
				}
				break;
			case 40:
				_localctx = new SetTextContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 354; Match(40);
				State = 355; Match(LPAREN);
				State = 356; element();
				State = 357; Match(COMMA);
				State = 358; stringParameter();
				State = 359; Match(RPAREN);
				}
				break;
			case 39:
				_localctx = new SetUnsimulatedValueContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 361; Match(39);
				State = 362; Match(LPAREN);
				State = 363; element();
				State = 364; Match(COMMA);
				State = 365; stringParameter();
				State = 366; Match(RPAREN);
				}
				break;
			case 3:
				_localctx = new FillPasswordCharacterSelectionInputContext(_localctx);
				EnterOuterAlt(_localctx, 4);
				{
				State = 368; Match(3);
				State = 369; Match(LPAREN);
				State = 370; stringParameter();
				State = 371; Match(COMMA);
				State = 372; stringParameter();
				State = 373; Match(COMMA);
				State = 374; stringParameter();
				State = 375; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Forwards on tokens 24 or 25 to logProcedure and on token 8 to alertProcedure, the same
	/// tokens those rules start with. These cases must stay in step with the first tokens of
	/// logProcedure and alertProcedure, or a valid call falls into the default and fails. There are
	/// no labels here, so the plain LoggingProcedureContext is returned.
	/// </summary>
	[RuleVersion(0)]
	public LoggingProcedureContext loggingProcedure() {
		LoggingProcedureContext _localctx = new LoggingProcedureContext(_ctx, State);
		EnterRule(_localctx, 40, 20);
		try {
			State = 381;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 24:
			case 25:
				EnterOuterAlt(_localctx, 1);
				{
				State = 379; logProcedure();
				}
				break;
			case 8:
				EnterOuterAlt(_localctx, 2);
				{
				State = 380; alertProcedure();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Four argument-less calls, chosen by tokens 13, 9, 10 and 12. Any text between the
	/// parentheses fails at the Match of RPAREN.
	/// </summary>
	[RuleVersion(0)]
	public CommitProcedureContext commitProcedure() {
		CommitProcedureContext _localctx = new CommitProcedureContext(_ctx, State);
		EnterRule(_localctx, 42, 21);
		try {
			State = 395;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 13:
				_localctx = new UpdateBookmarkContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 383; Match(13);
				State = 384; Match(LPAREN);
				State = 385; Match(RPAREN);
				}
				break;
			case 9:
				_localctx = new PromptUpdateBookmarkContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 386; Match(9);
				State = 387; Match(LPAREN);
				State = 388; Match(RPAREN);
				}
				break;
			case 10:
				_localctx = new StashBookmarkUpdateContext(_localctx);
				EnterOuterAlt(_localctx, 3);
				{
				State = 389; Match(10);
				State = 390; Match(LPAREN);
				State = 391; Match(RPAREN);
				}
				break;
			case 12:
				_localctx = new CommitBookmarkUpdateContext(_localctx);
				EnterOuterAlt(_localctx, 4);
				{
				State = 392; Match(12);
				State = 393; Match(LPAREN);
				State = 394; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Token 24 yields LogInfoContext and token 25 yields LogErrorContext. Each has one
	/// stringParameter as its message.
	/// </summary>
	[RuleVersion(0)]
	public LogProcedureContext logProcedure() {
		LogProcedureContext _localctx = new LogProcedureContext(_ctx, State);
		EnterRule(_localctx, 44, 22);
		try {
			State = 407;
			_errHandler.Sync(this);
			switch (_input.La(1)) {
			case 24:
				_localctx = new LogInfoContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State = 397; Match(24);
				State = 398; Match(LPAREN);
				State = 399; stringParameter();
				State = 400; Match(RPAREN);
				}
				break;
			case 25:
				_localctx = new LogErrorContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State = 402; Match(25);
				State = 403; Match(LPAREN);
				State = 404; stringParameter();
				State = 405; Match(RPAREN);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Parses token 8 with a required message and an optional caption. For example, ("m") returns
	/// after the message, and ("m", "c") takes the COMMA branch for the caption.
	/// </summary>
	[RuleVersion(0)]
	public AlertProcedureContext alertProcedure() {
		AlertProcedureContext _localctx = new AlertProcedureContext(_ctx, State);
		EnterRule(_localctx, 46, 23);
		try {
			_localctx = new AlertContext(_localctx);
			EnterOuterAlt(_localctx, 1);
			{
			State = 409; Match(8);
			State = 410; Match(LPAREN);
			State = 411; alertMessage();
			State = 415;
			_errHandler.Sync(this);
			// Only COMMA or RPAREN may follow the message. Anything else, such as a third argument
			// after a missing comma, raises NoViableAltException.
			switch (_input.La(1)) {
			case COMMA:
				{
				State = 413; Match(COMMA);
				State = 414; alertCaption();
				}
				break;
			case RPAREN:
				break;
			default:
				throw new NoViableAltException(this);
			}

			State = 417; Match(RPAREN);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// A separate context over stringParameter, so that the message can be found in the tree apart
	/// from the caption.
	/// </summary>
	[RuleVersion(0)]
	public AlertMessageContext alertMessage() {
		AlertMessageContext _localctx = new AlertMessageContext(_ctx, State);
		EnterRule(_localctx, 48, 24);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 419; stringParameter();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// The caption's own context over stringParameter. It is present in the tree only when
	/// alertProcedure took its COMMA branch.
	/// </summary>
	[RuleVersion(0)]
	public AlertCaptionContext alertCaption() {
		AlertCaptionContext _localctx = new AlertCaptionContext(_ctx, State);
		EnterRule(_localctx, 50, 25);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 421; stringParameter();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
}
}
