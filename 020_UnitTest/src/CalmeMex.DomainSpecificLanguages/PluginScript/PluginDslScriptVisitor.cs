/*
 * Interprets a parsed plugin script by walking its ANTLR parse tree: each Visit override evaluates
 * one grammar rule and returns a boxed result (string, int, bool, a found element or null) for the
 * parent rule to use. Script variables, the rule currently running, the on-error settings and
 * collected error messages all live in the shared PluginDslExecutionContext, so a value assigned
 * by one statement can be read by later Found, NotFound and element references. Finding elements,
 * setting values or text, clicking, reading attributes, logging and alerts are passed on to
 * PluginDslBridge callbacks. Failures are reported through HandleRuntimeError and yield null or
 * false, while the outer handlers rethrow RuntimeTerminationException so it leaves the walk.
 */
namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    using Antlr4.Runtime.Misc;
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Each override follows the same shape: record the rule in ExecutionContext.ExecutingRule,
    /// evaluate child rules with Visit, call the bridge, and turn any unexpected exception into a
    /// runtime error plus a fallback result.
    /// </summary>
    public class PluginDslScriptVisitor : PluginScriptBaseVisitor<object>
    {
        /// <summary>
        /// Provide access to methods of the calling caller
        /// </summary>
        private PluginDslBridge PluginDslBridge { get; set; }

        /// <summary>
        /// Gets or sets the execution context
        /// </summary>
        private PluginDslExecutionContext ExecutionContext { get; set; }

        /// <summary>
        /// Neither argument is validated; a null execution context fails on first use, while a null
        /// bridge is tolerated as described above.
        /// </summary>
        public PluginDslScriptVisitor(PluginDslExecutionContext executionContext, PluginDslBridge pluginDslBridge)
        {
            this.ExecutionContext = executionContext;
            this.PluginDslBridge = pluginDslBridge;
        }

        #region Element type handling
        public override object VisitStringConstant([NotNull] PluginScriptParser.StringConstantContext context)
        {
            try
            {
                // GetText returns the literal as written in the script, including its surrounding
                // double quotes.
                string text = context.GetText();
                // Strips one pair of outer quotes with a greedy match, so "\"ab\"" becomes ab and
                // inner quotes stay. No escape sequences are processed. If the text does not
                // match, for example because it contains a line break that '.' cannot cross,
                // Groups[1].Value is the empty string rather than an error.
                return Regex.Match(text, "^\"(.*)\"$").Groups[1].Value;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        public override object VisitInteger([NotNull] PluginScriptParser.IntegerContext context)
        {
            try
            {
                int resultValue;
                string text = context.GetText();
                // TryParse fails for non-numeric text and for values outside Int32, e.g.
                // "2147483648", which then goes to the error path. "42" yields a boxed int 42.
                if (int.TryParse(text, out resultValue))
                {
                    return resultValue;
                }
                else
                {
                    this.ExecutionContext.HandleRuntimeError($"{text} is not a valid integer value.");
                    // Null rather than zero, so callers that default on null (such as the 1-based
                    // element index) fall back to their own default.
                    return null;
                }
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        public override object VisitVariable([NotNull] PluginScriptParser.VariableContext context)
        {
            try
            {
                // The variable's source text is its name, used directly as the key into the shared
                // variable table.
                string variableName = context.GetText();

                object dynamicValue = null;
                // Only a missing key is an error; a variable that exists but holds null (for
                // example the result of a failed find) is returned as null without a report.
                if (!this.ExecutionContext.Variables.TryGetValue(variableName, out dynamicValue))
                {
                    this.ExecutionContext.HandleRuntimeError($"Variable {variableName} is not initialised");
                    return null;
                }
                else
                {
                    return dynamicValue;
                }
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        public override object VisitAssignElement([NotNull] PluginScriptParser.AssignElementContext context)
        {
            try
            {
                // The target name is taken as raw text, while the right-hand side is evaluated
                // first, so a failing expression still produces an assignment, normally of null.
                string elementName = context.element().GetText();
                object obj = this.Visit(context.expression());

                object variableValue;
                // Both branches leave the table holding obj under elementName; a repeated
                // assignment replaces the earlier value and the first one adds the key.
                if (this.ExecutionContext.Variables.TryGetValue(elementName, out variableValue))
                {
                    this.ExecutionContext.Variables[elementName] = obj;
                }
                else
                {
                    this.ExecutionContext.Variables.Add(elementName, obj);
                }

                // Returning the assigned value lets an assignment be used where its result is
                // consumed.
                return obj;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        public override object VisitFound([NotNull] PluginScriptParser.FoundContext context)
        {
            try
            {
                // ExecutingRule is overwritten by each visitor that sets it, so after an
                // if-statement evaluates "found x" it points at the Found node, not the IfThen
                // node.
                this.ExecutionContext.ExecutingRule = context;

                string elementName = context.element().GetText();
                
                // Try and find variable matching the element name
                object foundElement = null;                
                // An undefined name is reported, and if HandleRuntimeError returns normally the
                // result is false because foundElement stays null.
                if (!ExecutionContext.Variables.TryGetValue(elementName, out foundElement))
                {
                    ExecutionContext.HandleRuntimeError($"Element {elementName} has not been defined.");
                }

                // True only when the variable exists and holds a non-null value; a find that
                // failed and stored null makes this false.
                return foundElement != null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        public override object VisitNotFound([NotNull] PluginScriptParser.NotFoundContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                string elementName = context.element().GetText();

                // Try and find variable matching the element name
                object foundElement = null;
                if (!ExecutionContext.Variables.TryGetValue(elementName, out foundElement))
                {
                    ExecutionContext.HandleRuntimeError($"Element {elementName} has not been defined.");
                }

                // Mirror of VisitFound, but an undefined name also makes this true once the error
                // has been reported and control returns here.
                return foundElement == null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }
        #endregion

        #region Find by name, tag, id and type
        /// <summary>
        /// Find field by name in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindByName([NotNull] PluginScriptParser.FindByNameContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // The cast expects the parameter to evaluate to a string; anything else throws
                // InvalidCastException, which the general handler turns into an unexpected error.
                string elementName = (string)Visit(context.stringParameter());
                // The index is optional in the grammar; it is visited only when present.
                object elementIndex = context.elementIndex() != null ? Visit(context.elementIndex()) : null;
                // Defaults to 1, the first match. A present index that evaluates to null (such as
                // an integer that failed to parse) also falls back to 1, and a non-int result
                // throws on the cast.
                int index1based = elementIndex != null ? (int)elementIndex : 1;

                // The name and 1-based index are handed to the bridge unchanged; "name" with index
                // 2 asks for the second element with that name.
                var foundElement = this.PluginDslBridge?.FireOnFindElementByName(elementName, index1based);
                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find element with name {elementName} at index {index1based}.");
                }

                // The found element, or null, is returned so an enclosing assignment can store it
                // in a variable for later Found, SetValue or DoClick statements.
                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Find field by class in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindByClass([NotNull] PluginScriptParser.FindByClassContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Get class parameters
                string elementClass = (string)Visit(context.stringParameter());
                // Get index parameters
                object elementIndex = context.elementIndex() != null ? Visit(context.elementIndex()) : null;
                // Same rule as the other finders: absent or null index means the first match.
                int index1based = elementIndex != null ? (int)elementIndex : 1;

                // A null bridge and a bridge that finds nothing both arrive here as null and are
                // reported the same way below.
                var foundElement = this.PluginDslBridge?.FireOnFindElementByClass(elementClass, index1based);                
                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find element with class {elementClass} at index {index1based}.");
                }

                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Find input field by type in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindInputByType([NotNull] PluginScriptParser.FindInputByTypeContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Unlike VisitFindByType, the value parameter is required here and visited without
                // a null check.
                string inputType = (string)Visit(context.typeName());
                string inputValue = (string)Visit(context.elementValue());
                object elementIndex = context.elementIndex() != null ? Visit(context.elementIndex()) : null;
                int index1based = elementIndex != null ? (int)elementIndex : 1;

                object foundElement;
                // Exceptions from the bridge are caught separately so their message is kept in
                // ErrorMessages and the lookup continues as a plain not-found case instead of an
                // unexpected error.
                try
                {
                    // The tag is fixed to "input", so this is VisitFindByType with the tag preset.
                    foundElement = this.PluginDslBridge?.FireOnFindElementByType("input", inputType, inputValue, index1based);
                }
                catch (Exception ex)
                {
                    foundElement = null;
                    // The exception's own text is recorded first; the not-found report that
                    // follows adds a second message for the same failure.
                    ExecutionContext.ErrorMessages.Add(ex.Message);
                }

                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find input element with type '{inputType}', value '{inputValue}' at index {index1based}.");
                }

                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Find field by type tag in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindByType([NotNull] PluginScriptParser.FindByTypeContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                string tagName = (string)Visit(context.tagName());
                string elementType = (string)Visit(context.typeName());
                // The value is optional for this form and is passed to the bridge as null when
                // omitted; the error message then shows it as empty quotes.
                string elementValue = context.elementValue() != null ? (string)Visit(context.elementValue()) : null;
                object elementIndex = context.elementIndex() != null ? Visit(context.elementIndex()) : null;
                int index1based = elementIndex != null ? (int)elementIndex : 1;

                object foundElement;
                try
                {
                    // Tag, type, value and 1-based index are forwarded together to the same bridge
                    // callback used by VisitFindInputByType.
                    foundElement = this.PluginDslBridge?.FireOnFindElementByType(tagName, elementType, elementValue, index1based);
                }
                catch (Exception ex)
                {
                    foundElement = null;
                    ExecutionContext.ErrorMessages.Add(ex.Message);
                }

                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find element with tag '{tagName}' type '{elementType}', value '{elementValue}' at index {index1based}.");
                }

                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Find field by tag in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindByTag([NotNull] PluginScriptParser.FindByTagContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // The tag name comes from a string parameter, so quotes are stripped by
                // VisitStringConstant.
                string elementTag = (string)Visit(context.stringParameter());
                // Get index parameters
                object elementIndex = context.elementIndex() != null ? Visit(context.elementIndex()) : null;
                int index1based = elementIndex != null ? (int)elementIndex : 1;

                // The bridge is given the tag and the 1-based index, defaulting to 1 as above.
                var foundElement = this.PluginDslBridge?.FireOnFindElementByTag(elementTag, index1based);
                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find element with tag {elementTag} at index {index1based}.");
                }

                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Find field by id in login page
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitFindById([NotNull] PluginScriptParser.FindByIdContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Ids take no index, so the bridge callback receives only the id.
                string id = (string)Visit(context.stringParameter());
                
                var foundElement = this.PluginDslBridge?.FireOnFindElementById(id);
                if (foundElement == null)
                {
                    ExecutionContext.HandleRuntimeError($"Could not find element with id {id}.");
                }

                return foundElement;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return null;
            }
        }
        #endregion

        #region Set element attribute value or set element text
        /// <summary>
        /// Set element attribute value
        /// </summary>
        /// <param name="context"></param>
        /// <returns>True if set attribute value of element was successful</returns>
        public override object VisitSetValue([NotNull] PluginScriptParser.SetValueContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // The element rule is evaluated, normally as a variable lookup, so this yields
                // whatever object a previous find stored, possibly null.
                var element = Visit(context.element());
                string valueToSend = (string)Visit(context.stringParameter());
                // A null bridge gives null, which ?? turns into false, so a missing bridge reports
                // the same failure as a rejected set.
                bool success = this.PluginDslBridge?.FireOnSetValue(element, valueToSend) ?? false;

                if (!success)
                {
                    // The object's ToString is interpolated here, whereas VisitSetText uses the
                    // script text of the element instead.
                    ExecutionContext.HandleRuntimeError($"Could not set value attribute of element {element} to {valueToSend}");
                }

                // Returns the boxed bool; the general handler also returns false, so a caller sees
                // false for both a rejected set and an unexpected error.
                return success;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Set element text
        /// </summary>
        /// <param name="context"></param>
        /// <returns>True if set text of element was successful</returns>
        public override object VisitSetText([NotNull] PluginScriptParser.SetTextContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                var element = Visit(context.element());                
                string valueToSend = (string)Visit(context.stringParameter());
                // Same flow as VisitSetValue, but through the bridge's text setter.
                bool success = this.PluginDslBridge?.FireOnSetText(element, valueToSend) ?? false;

                if (!success)
                {
                    // The element's source text, such as the variable name, makes the message
                    // readable even when the element value is null.
                    ExecutionContext.HandleRuntimeError($"Could not set text of element {context.element().GetText()} to {valueToSend}");
                }

                return success;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }
        #endregion

        #region Hanlding Attributes of elements we have found
        public override object VisitBookmarkAttribute([NotNull] PluginScriptParser.BookmarkAttributeContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // The whole rule text is passed as the attribute name, so the bridge receives it
                // exactly as written in the script.
                string attributeName = context.GetText();
                
                // Get the value of the attribute
                object fieldValue = this.PluginDslBridge?.FireOnGetAttributeValue(attributeName);
                // A null value is reported as an error, but the null is still returned to the
                // caller.
                if (fieldValue == null)
                {
                    this.ExecutionContext.HandleRuntimeError($"Attribute {attributeName} has no value.");
                }

                return fieldValue;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                // This handler returns false, while the success path returns the attribute value
                // or null.
                return false;
            }
        }
        #endregion

        #region Handling conditional logic
        /// <summary>
        /// Handle the if ... then statement. 
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitIfThen([NotNull] PluginScriptParser.IfThenContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Evaluate boolean expression
                bool? boolResult = (bool?)Visit(context.booleanExpression());
                // Visit returns object, so a bool result becomes a bool? with a value and null
                // becomes no value. A non-bool result throws InvalidCastException, which the
                // general handler turns into false.
                if (!boolResult.HasValue)
                {
                    this.ExecutionContext.HandleRuntimeError($"Boolean expression evaluated to null {context.booleanExpression().GetText()}");
                    // Only here and in the general handler does the statement yield false; a
                    // condition that is simply false still yields true below.
                    return false;
                }

                // Execute the rule
                if (boolResult.Value)
                {
                    // The block's own result is ignored; errors inside it are handled by the
                    // statements it contains.
                    this.Visit(context.conditionalBlock());
                }

                // Return to indicate overall success.
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }
        #endregion

        #region Log info and error
        /// <summary>
        /// Handle log info message
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitLogInfo([NotNull] PluginScriptParser.LogInfoContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Evaluate expression
                string message = (string)Visit(context.stringParameter());

                this.PluginDslBridge?.FireOnLogInfo(message);

                // Success yields null while the general handler yields false, so the two cases are
                // distinguishable by a caller.
                return null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Handle log error message
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitLogError([NotNull] PluginScriptParser.LogErrorContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Evaluate expression
                string message = (string)Visit(context.stringParameter());

                // With no bridge the message is dropped silently and the statement still succeeds.
                this.PluginDslBridge?.FireOnLogError(message);

                return null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }
        #endregion

        #region Alert user and wait for click
        /// <summary>
        /// Alert user with a message and an optional caption for the message box.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitAlert([NotNull] PluginScriptParser.AlertContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                // Evaluate expression
                string message = (string)Visit(context.alertMessage());
                // The caption is optional; it is visited only when present.
                object captionObj = context.alertCaption() != null ? this.Visit(context.alertCaption()) : null;
                // A caption that evaluates to null is passed on as null, the same as an omitted
                // caption.
                string caption = captionObj != null ? (string)captionObj : null;

                this.PluginDslBridge?.FireOnAlert(message, caption);
                // True even when there is no bridge, since the callback result is not checked.
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Do Click is used to click an element.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override object VisitDoClick([NotNull] PluginScriptParser.DoClickContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;

                var element = Visit(context.element());                
                // A null element, for example a variable holding the result of a failed find, is
                // reported with the element's source text and the click is not attempted.
                if (element == null)
                {
                    string elementName = context.element().GetText();
                    this.ExecutionContext.HandleRuntimeError($"Variable {elementName} does not have a value");
                    return false;
                }

                // The bridge decides success; a null bridge gives false without any error report.
                return this.PluginDslBridge?.FireOnDoClick(element) ?? false;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }

        public override object VisitOnError([NotNull] PluginScriptParser.OnErrorContext context)
        {
            try
            {
                this.ExecutionContext.ExecutingRule = context;
                // Set on every on-error statement, so a later statement without the alert keyword
                // turns alerting off again.
                this.ExecutionContext.InformUserOnError = context.ALERT_USER() != null;
                             
                // Terminate is the default when neither keyword is present.
                OnErrorOption errorOption = OnErrorOption.Terminate;
                // TERMINATE is tested before CONTINUE, so if both were present Terminate would
                // win.
                if (context.TERMINATE() != null)
                {
                    errorOption = OnErrorOption.Terminate;
                }
                else if (context.CONTINUE() != null)
                {
                    errorOption = OnErrorOption.Continue;
                }

                // Stored on the shared execution context so the setting outlasts this statement;
                // each on-error statement replaces the previous choice.
                this.ExecutionContext.ErrorOption = errorOption;

                // The enum value is returned boxed, while the general handler returns false.
                return errorOption;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.ExecutionContext.HandleRuntimeError($"Unexpected error: {ex.Message}");
                return false;
            }
        }
        #endregion
    }
}
