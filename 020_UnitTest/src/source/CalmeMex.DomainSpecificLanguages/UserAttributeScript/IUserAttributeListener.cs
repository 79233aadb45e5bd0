namespace CalmeMex.DomainSpecificLanguages.UserAttributeScript {
using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="UserAttributeParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.1")]
[System.CLSCompliant(false)]
public interface IUserAttributeListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.toUpper"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterToUpper([NotNull] UserAttributeParser.ToUpperContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.toUpper"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitToUpper([NotNull] UserAttributeParser.ToUpperContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.substring"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSubstring([NotNull] UserAttributeParser.SubstringContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.substring"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSubstring([NotNull] UserAttributeParser.SubstringContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.replace"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterReplace([NotNull] UserAttributeParser.ReplaceContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.replace"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitReplace([NotNull] UserAttributeParser.ReplaceContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.toLower"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterToLower([NotNull] UserAttributeParser.ToLowerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.toLower"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitToLower([NotNull] UserAttributeParser.ToLowerContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.listOfSamlObjects"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterListOfSamlObjects([NotNull] UserAttributeParser.ListOfSamlObjectsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.listOfSamlObjects"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitListOfSamlObjects([NotNull] UserAttributeParser.ListOfSamlObjectsContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.stringExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStringExpression([NotNull] UserAttributeParser.StringExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.stringExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStringExpression([NotNull] UserAttributeParser.StringExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.stringConstant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStringConstant([NotNull] UserAttributeParser.StringConstantContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.stringConstant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStringConstant([NotNull] UserAttributeParser.StringConstantContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.samlAttribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSamlAttribute([NotNull] UserAttributeParser.SamlAttributeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.samlAttribute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSamlAttribute([NotNull] UserAttributeParser.SamlAttributeContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.methodCall"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMethodCall([NotNull] UserAttributeParser.MethodCallContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.methodCall"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMethodCall([NotNull] UserAttributeParser.MethodCallContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.substringCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSubstringCallArguments([NotNull] UserAttributeParser.SubstringCallArgumentsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.substringCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSubstringCallArguments([NotNull] UserAttributeParser.SubstringCallArgumentsContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.replaceCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterReplaceCallArguments([NotNull] UserAttributeParser.ReplaceCallArgumentsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.replaceCallArguments"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitReplaceCallArguments([NotNull] UserAttributeParser.ReplaceCallArgumentsContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.integer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInteger([NotNull] UserAttributeParser.IntegerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.integer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInteger([NotNull] UserAttributeParser.IntegerContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.username"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUsername([NotNull] UserAttributeParser.UsernameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.username"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUsername([NotNull] UserAttributeParser.UsernameContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.firstName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFirstName([NotNull] UserAttributeParser.FirstNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.firstName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFirstName([NotNull] UserAttributeParser.FirstNameContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.lastName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLastName([NotNull] UserAttributeParser.LastNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.lastName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLastName([NotNull] UserAttributeParser.LastNameContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.fullName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFullName([NotNull] UserAttributeParser.FullNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.fullName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFullName([NotNull] UserAttributeParser.FullNameContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.groupMembership"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGroupMembership([NotNull] UserAttributeParser.GroupMembershipContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.groupMembership"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGroupMembership([NotNull] UserAttributeParser.GroupMembershipContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.email"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEmail([NotNull] UserAttributeParser.EmailContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.email"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEmail([NotNull] UserAttributeParser.EmailContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.userIdentifer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUserIdentifer([NotNull] UserAttributeParser.UserIdentiferContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.userIdentifer"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUserIdentifer([NotNull] UserAttributeParser.UserIdentiferContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.base64UserIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBase64UserIdentifier([NotNull] UserAttributeParser.Base64UserIdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.base64UserIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBase64UserIdentifier([NotNull] UserAttributeParser.Base64UserIdentifierContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.samAccountName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSamAccountName([NotNull] UserAttributeParser.SamAccountNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.samAccountName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSamAccountName([NotNull] UserAttributeParser.SamAccountNameContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="UserAttributeParser.salutation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSalutation([NotNull] UserAttributeParser.SalutationContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="UserAttributeParser.salutation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSalutation([NotNull] UserAttributeParser.SalutationContext context);
}
} // namespace CalmeMex.DomainSpecificLanguages.UserAttributeScript
