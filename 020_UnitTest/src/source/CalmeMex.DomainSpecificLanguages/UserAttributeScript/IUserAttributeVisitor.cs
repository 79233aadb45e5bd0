namespace CalmeMex.DomainSpecificLanguages.UserAttributeScript {
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="UserAttributeParser"/>.
/// </summary>
/// <typeparam name="Result">
/// The return type of the visit operation. Use <see cref="void"/> for
/// operations with no return type.
/// </typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
[System.CLSCompliant(false)]
public interface IUserAttributeVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.toUpper"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitToUpper([NotNull] UserAttributeParser.ToUpperContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.substring"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSubstring([NotNull] UserAttributeParser.SubstringContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.replace"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitReplace([NotNull] UserAttributeParser.ReplaceContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.toLower"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitToLower([NotNull] UserAttributeParser.ToLowerContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.listOfSamlObjects"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitListOfSamlObjects([NotNull] UserAttributeParser.ListOfSamlObjectsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.stringExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStringExpression([NotNull] UserAttributeParser.StringExpressionContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.stringConstant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitStringConstant([NotNull] UserAttributeParser.StringConstantContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.samlAttribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSamlAttribute([NotNull] UserAttributeParser.SamlAttributeContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.methodCall"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMethodCall([NotNull] UserAttributeParser.MethodCallContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.substringCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSubstringCallArguments([NotNull] UserAttributeParser.SubstringCallArgumentsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.replaceCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitReplaceCallArguments([NotNull] UserAttributeParser.ReplaceCallArgumentsContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.integer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInteger([NotNull] UserAttributeParser.IntegerContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.username"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUsername([NotNull] UserAttributeParser.UsernameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.firstName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFirstName([NotNull] UserAttributeParser.FirstNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.lastName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLastName([NotNull] UserAttributeParser.LastNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.fullName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFullName([NotNull] UserAttributeParser.FullNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.groupMembership"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroupMembership([NotNull] UserAttributeParser.GroupMembershipContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.email"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEmail([NotNull] UserAttributeParser.EmailContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.userIdentifer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUserIdentifer([NotNull] UserAttributeParser.UserIdentiferContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.base64UserIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBase64UserIdentifier([NotNull] UserAttributeParser.Base64UserIdentifierContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.samAccountName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSamAccountName([NotNull] UserAttributeParser.SamAccountNameContext context);

	/// <summary>
	/// Visit a parse tree produced by <see cref="UserAttributeParser.salutation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSalutation([NotNull] UserAttributeParser.SalutationContext context);
}
} // namespace CalmeMex.DomainSpecificLanguages.UserAttributeScript
