/*
 * Walks a parsed plugin-script tree and turns it into JavaScript by appending text to the bridge's
 * CompiledJavascript string, so the output order follows the order of the visits. Most visit
 * methods write their code directly and return null. Only string constants and integers return
 * values, which callers cast and splice into the text. Declarations that the whole script needs,
 * such as element variables and the timer and counter pair of each when-then block, are prepended
 * to the front of the compiled text so they come before any use. Each find method writes an
 * expression ending in ";\n", so it relies on its caller having already written a prefix such as
 * "x = " or "var nodeN = ".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// State is kept across visits: the declared-name list and the random generator live as long as
    /// the instance. If one instance is reused after the bridge's text is reset, a name already in
    /// the list would not be declared again.
    /// </summary>
    public class PluginDslJavascriptVisitor : PluginScriptBaseVisitor<object>
    {
        /// <summary>
        /// Supplies numeric suffixes for generated JavaScript identifiers (interval, clockCount,
        /// node and value variables), drawn from 100 up to 99,999,999 because Next excludes its
        /// upper bound.
        /// </summary>
        private Random RandomNumberGenerator { get; set; }

        private PluginDslJavascriptBridge PluginDslBridge { get; set; }

        /// <summary>
        /// Element names that already have a "var name = null;" line at the top of the output;
        /// VisitAssignElement checks it so each name is declared once.
        /// </summary>
        private List<string> VariableNames { get; set; }

        private int CountInterval { get; set; }
        /// <summary>
        /// Prefix written before host objects such as BookmarksManager, Api, ScriptStore and
        /// Content. It is either the namespace followed by a dot or empty.
        /// </summary>
        public string JavascriptSandboxNamespace { get; set; }

        public PluginDslJavascriptVisitor(PluginDslJavascriptBridge pluginDslBridge)
        {
            PluginDslBridge = pluginDslBridge;
            CountInterval = 0;
            RandomNumberGenerator = new Random();
            VariableNames = new List<string>();
            // The bridge flag is read only here. With the flag on, a terminate statement compiles
            // to the namespace plus ".BookmarksManager.TerminateScript();"; with it off, the call
            // has no prefix.
            JavascriptSandboxNamespace = pluginDslBridge.CompileWithIESandboxNameSpacing ? "CalmeMex." : "";
        }

        public override object VisitStringConstant(PluginScriptParser.StringConstantContext context)
        {
            // Strips the surrounding double quotes: the token "abc" yields abc. The greedy group
            // keeps inner quotes, so "a"b" yields a"b. If the text does not start and end with a
            // quote, the match fails and Groups[1].Value is an empty string.
            Regex regex = new Regex(@"^""(.*)""$");
            Match match = regex.Match(context.GetText());
            return match.Groups[1].Value;
        }

        public override object VisitRedirectProcedure(PluginScriptParser.RedirectProcedureContext context)
        {
            var url = (string)Visit(context.stringParameter());

            // The URL is placed between quotes exactly as it came from the string constant.
            PluginDslBridge.CompiledJavascript += "window.location.href = \"" + url + "\";";
            return null;
        }

        public override object VisitInteger(PluginScriptParser.IntegerContext context)
        {
            // Returns a boxed int, or null when the text is not a 32-bit integer, for example
            // above 2147483647. Callers cast the result with (int?), so null flows through as "no
            // index".
            bool parsed = int.TryParse(context.GetText(), out int value);

            if (parsed)
            {
                return value;
            }

            return null;
        }

        public override object VisitVariable(PluginScriptParser.VariableContext context)
        {
            var variable = context.GetText();

            // Writes the bare variable name into the output, typically inside a condition or
            // argument list that another visit has opened.
            PluginDslBridge.CompiledJavascript += variable;

            return null;
        }

        public override object VisitAssignElement(PluginScriptParser.AssignElementContext context)
        {
            var elementName = context.element().GetText();
            // The first assignment to a name prepends its declaration ahead of everything compiled
            // so far. The variable is then top-level and visible inside any interval or timeout
            // function written later. Later assignments to the same name skip this step.
            if (!VariableNames.Contains(elementName))
            {
                PluginDslBridge.CompiledJavascript = "var " + elementName + " = null;\n" + PluginDslBridge.CompiledJavascript;
                VariableNames.Add(elementName);

            }

            // After "name = ", visiting the expression writes the right-hand side. A find function
            // appends its own selection expression ending in ";\n". A string constant is returned
            // and then quoted by AppendStringParameter. A bookmark attribute writes its getValueAt
            // call itself and returns null.
            PluginDslBridge.CompiledJavascript += elementName + " = ";

            AppendStringParameter(Visit(context.expression()));

            return null;
        }

        public override object VisitFound(PluginScriptParser.FoundContext context)
        {
            context.element().GetText();

            // Emits only the comparison text; VisitIfThen places it between "if(" and "){".
            PluginDslBridge.CompiledJavascript += context.element().GetText() + " != null";

            return null;
        }

        public override object VisitNotFound(PluginScriptParser.NotFoundContext context)
        {
            context.element().GetText();

            PluginDslBridge.CompiledJavascript += context.element().GetText() + " == null";

            return null;
        }

        public override object VisitFindByName(PluginScriptParser.FindByNameContext context)
        {
            var name = (string)Visit(context.stringParameter());
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            // DSL indexes count from 1 and JavaScript indexes from 0, so an index of 3 becomes
            // [2]. With no index the first match, [0], is used.
            var elementIndex = index == null ? 0 : (int)index - 1;

            // This finder has no length guard, unlike the class, selector and tag finders.
            // JavaScript gives undefined for an out-of-range index, and the generated loose "!=
            // null" and "== null" tests treat undefined the same as null.
            PluginDslBridge.CompiledJavascript += "$(\"[name='" + name + "']\")[" + elementIndex + "];\n";
            return null;
        }


        public override object VisitFindByClass(PluginScriptParser.FindByClassContext context)
        {
            var cssClass = (string)Visit(context.stringParameter());
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            var elementIndex = index == null ? 0 : (int)index - 1;

            // The length guard returns null when nothing matches. For example, class btn with
            // index 2 compiles to $(".btn").length !== 0 ? $(".btn")[1] : null; The guard only
            // checks for at least one match, not that the index is in range.
            PluginDslBridge.CompiledJavascript += "$(\"." + cssClass + "\").length !== 0 ? $(\"."
                + cssClass + "\")["
                + elementIndex + "] : null;\n";
            return null;
        }

        public override object VisitFindBySelector(PluginScriptParser.FindBySelectorContext context)
        {
            var selector = (string)Visit(context.stringParameter());
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            var elementIndex = index == null ? 0 : (int)index - 1;

            // The selector string is used verbatim, so any selector the $ function accepts can be
            // written in the script.
            PluginDslBridge.CompiledJavascript += "$(\"" + selector + "\").length !== 0 ? $(\""
                + selector + "\")["
                + elementIndex + "] : null;\n";

            return null;
        }

        public override object VisitFindInputByType(PluginScriptParser.FindInputByTypeContext context)
        {
            var type = (string)Visit(context.typeName());
            // The optional value goes through "as string", so a value visit that returns something
            // other than a string counts as absent.
            var value = context.elementValue() == null ? null : Visit(context.elementValue()) as string;
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            var elementValue = value == null ? string.Empty : "[value='" + value + "']";
            var elementIndex = index == null ? 0 : (int)index - 1;

            // For example, type submit with value Go and no index compiles to
            // $("input[type='submit'][value='Go']")[0];
            PluginDslBridge.CompiledJavascript += "$(\"input[type='" + type + "']"
                + elementValue + "\")["
                + elementIndex + "];\n";
            return null;
        }

        public override object VisitFindByType(PluginScriptParser.FindByTypeContext context)
        {
            var tagName = (string)Visit(context.tagName());
            var typeName = (string)Visit(context.typeName());
            var elementValue = context.elementValue() == null ? null : (string)Visit(context.elementValue());
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            var elementIndex = index == null ? 0 : (int)index - 1;

            // Same shape as the input finder, but with a caller-chosen tag. For example, tag
            // button, type submit and index 2 gives $("button[type='submit']")[1];
            if (elementValue == null)
            {
                PluginDslBridge.CompiledJavascript += "$(\"" + tagName + "[type='" + typeName + "']\")["
                + elementIndex + "];\n";
            }
            else
            {
                PluginDslBridge.CompiledJavascript += "$(\"" + tagName + "[type='" + typeName + "']"
                    + "[value='" + elementValue + "']\")["
                    + elementIndex + "];\n";
            }

            return null;
        }

        public override object VisitFindByTag(PluginScriptParser.FindByTagContext context)
        {
            var tagName = (string)Visit(context.stringParameter());
            var index = context.elementIndex() == null ? null : (int?)Visit(context.elementIndex());
            var elementIndex = index == null ? 0 : (int)index - 1;

            // Guards against an empty match like the class finder, here selecting by tag name
            // taken from a string constant.
            PluginDslBridge.CompiledJavascript += "$(\"" + tagName + "\").length !== 0 ? " +
                "$(\"" + tagName + "\")["
                + elementIndex + "] : null;\n";

            return null;
        }

        public override object VisitWhenThen(PluginScriptParser.WhenThenContext context)
        {
            // One random suffix is shared by the counter, the timer handle and the node variable
            // of this block, which ties the generated names together.
            var count = RandomNumberGenerator.Next(100, 100000000);

            //Define the node and interval containers
            this.PluginDslBridge.CompiledJavascript = "var clockCount" + count + " = 0;\n" + PluginDslBridge.CompiledJavascript;
            // Both declarations are prepended, the counter first and then the timer handle in
            // front of it. The output therefore starts with the interval line followed by the
            // clockCount line, and both keep their values between ticks.
            this.PluginDslBridge.CompiledJavascript = "var interval" + count + " = 0;\n" + PluginDslBridge.CompiledJavascript;

            // The generated callback runs every 100 ms, matching the 100 added to the counter on
            // each tick and the delay closed off at the end of this method.
            PluginDslBridge.CompiledJavascript += "interval" + count + " = setInterval(function(){\n";

            //Start the interval
            PluginDslBridge.CompiledJavascript += "clockCount" + count + " += 100;\n";
            // The find expression is re-evaluated on every tick, so the block keeps polling the
            // page until the element appears or time runs out.
            PluginDslBridge.CompiledJavascript += "var node" + count + " = ";
            Visit(context.findFunctions());
            PluginDslBridge.CompiledJavascript += "if(node" + count + " != null){\n";

            // The first conditional block runs on the tick where the node is found. The interval
            // is cleared right after, so on later ticks that block does not run again.
            Visit(context.conditionalBlock()[0]);
            this.PluginDslBridge.CompiledJavascript += "}\n";
            PluginDslBridge.CompiledJavascript += "if(node" + count + " != null)\n";
            PluginDslBridge.CompiledJavascript += "{ window.clearInterval(interval" + count + ");\n";
            PluginDslBridge.CompiledJavascript += "}\n";

            // The counter holds 100 times the number of ticks. With a period of 5000, tick 50
            // gives 5000, which is not greater, and tick 51 gives 5100, which runs the second,
            // timeout block.
            PluginDslBridge.CompiledJavascript += "if(clockCount" + count + " > " + Visit(context.timePeriod()) + "){\n";
            Visit(context.conditionalBlock()[1]);
            PluginDslBridge.CompiledJavascript += "}\n";

            //Close off the interval
            PluginDslBridge.CompiledJavascript += "if(clockCount" + count + " > " + Visit(context.timePeriod()) + "){\n";
            // The time period is visited a second time, so whatever it writes or returns appears
            // in this comparison too. This check stops the polling once the period has passed.
            PluginDslBridge.CompiledJavascript += "window.clearInterval(interval" + count + ")\n}";
            this.PluginDslBridge.CompiledJavascript += ";\n";

            this.PluginDslBridge.CompiledJavascript += "},100); \n";

            return null;
        }

        public override object VisitWaitThen(PluginScriptParser.WaitThenContext context)
        {
            //Start the interval
            this.PluginDslBridge.CompiledJavascript += "setTimeout(function(){";
            // The block's code is written inside the timeout function first, because the delay is
            // only appended after the closing brace, as in setTimeout(function(){...},2000);
            Visit(context.conditionalBlock());
            PluginDslBridge.CompiledJavascript += "}," + Visit(context.timePeriod()) + "); \n";

            return null;
        }

        public override object VisitShowOverlay(PluginScriptParser.ShowOverlayContext context)
        {
            // The fixed element id my1_overlay is the same id VisitHideOverlay removes, which lets
            // a later hide statement remove this overlay.
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "ScriptStore.createFrameControls(\"overlay\", [\"overlay\"], \"my1_overlay\", \"" + Visit(context.stringParameter()) + "\", null);\n";

            return null;
        }

        public override object VisitHideOverlay(PluginScriptParser.HideOverlayContext context)
        {
            PluginDslBridge.CompiledJavascript += "$(\"#my1_overlay\").remove();\n";

            return null;
        }

        public override object VisitFindById(PluginScriptParser.FindByIdContext context)
        {
            var id = (string)Visit(context.stringParameter());

            // getElementById already returns null when no element matches, so no length guard is
            // written here.
            PluginDslBridge.CompiledJavascript += "document.getElementById(\"" + id + "\");\n";
            return null;
        }


        public override object VisitIgnoreElement(PluginScriptParser.IgnoreElementContext context)
        {
            var element = (string)Visit(context.stringParameter());

            // The UUID variable is taken from Api.UUID when that is defined, otherwise from
            // Content.UUID. It is redeclared with var on each use, which JavaScript allows.
            PluginDslBridge.CompiledJavascript += "var mimevelUUID = typeof " + JavascriptSandboxNamespace + "Api.UUID != \"undefined\" ? " + JavascriptSandboxNamespace + "Api.UUID : " + JavascriptSandboxNamespace + "Content.UUID \n";
            // Every element matching the selector is marked with the mimevel-ff-assigned attribute
            // set to "true".
            PluginDslBridge.CompiledJavascript += "$(\"" + element + "\").attr(\"mimevel-ff-assigned\", \"true\");\n";

            return null;
        }

        public override object VisitSetLoggedInBookmarkTarget(PluginScriptParser.SetLoggedInBookmarkTargetContext context)
        {
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.setLoggedInBookmarkAsTarget();\n";

            return null;
        }

        public override object VisitSetValue(PluginScriptParser.SetValueContext context)
        {
            var element = context.element().GetText();
            // Each use gets its own temporary variable, for example var value4821 = "abc";. A
            // bookmark attribute writes its getValueAt call in place of a quoted string.
            var valueSelector = "value" + RandomNumberGenerator.Next(100, 100000000);

            PluginDslBridge.CompiledJavascript += "var " + valueSelector + " = ";
            AppendStringParameter(Visit(context.stringParameter()));
            PluginDslBridge.CompiledJavascript += ";\r\n";

            PluginDslBridge.CompiledJavascript += "try{";
            // setNativeValue is tried first, and the val call is used only if it throws.
            // simulateKeyEvents runs in both cases. Both functions must exist in the page where
            // the output runs.
            PluginDslBridge.CompiledJavascript += "setNativeValue(" + element + ", " + valueSelector + ");";
            PluginDslBridge.CompiledJavascript += "}catch(e){ $(" + element + ").val(" + valueSelector + ");}";
            PluginDslBridge.CompiledJavascript += "simulateKeyEvents(" + element + ");\n";
            return null;
        }

        public override object VisitFillPasswordCharacterSelectionInput(PluginScriptParser.FillPasswordCharacterSelectionInputContext context)
        {
            var valueSelector = "value" + RandomNumberGenerator.Next(100, 100000000);

            PluginDslBridge.CompiledJavascript += "var " + valueSelector + " = ";
            // Only the third parameter is evaluated into the temporary variable. The first two are
            // written with GetText, so their quotes stay and they appear in the JavaScript as
            // string literals.
            AppendStringParameter(Visit(context.stringParameter(2)));
            PluginDslBridge.CompiledJavascript += ";\r\n";

            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark.fillPasswordCharacterSelectionInput(" + context.stringParameter(0).GetText();
            PluginDslBridge.CompiledJavascript += ", " + context.stringParameter(1).GetText();
            PluginDslBridge.CompiledJavascript += ", " + valueSelector + ");";
            return null;
        }

        public override object VisitSetUnsimulatedValue(PluginScriptParser.SetUnsimulatedValueContext context)
        {
            var element = context.element().GetText();

            // Sets the value through val only, with no native setter and no simulated key events,
            // unlike VisitSetValue. The statement ends with ");" and no newline.
            PluginDslBridge.CompiledJavascript += "$(" + element + ").val(";
            AppendStringParameter(Visit(context.stringParameter()));
            PluginDslBridge.CompiledJavascript += ");";

            return null;
        }

        public override object VisitSetText(PluginScriptParser.SetTextContext context)
        {
            var element = context.element().GetText();

            // Replaces the element's text content with the string parameter or the bookmark value.
            PluginDslBridge.CompiledJavascript += "$(" + element + ").text(";
            AppendStringParameter(Visit(context.stringParameter()));
            PluginDslBridge.CompiledJavascript += ");\n";

            return null;
        }

        public override object VisitBookmarkAttribute(PluginScriptParser.BookmarkAttributeContext context)
        {
            var attribute = context.GetText();

            // Removes every "bm" from the token text, so bmUsername becomes
            // getValueAt("Username"). Returning null means AppendStringParameter adds nothing
            // after this call.
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark.getValueAt(\"" + attribute.Replace("bm", "") + "\")";

            return null;
        }

        public override object VisitFlagLoginForm(PluginScriptParser.FlagLoginFormContext context)
        {
            // The element tokens are variable names from earlier assignments. They are passed in
            // the order username, password, captcha, submit.
            var userNameInputSelector = context.element(0).GetText();
            var passwordInputSelector = context.element(1).GetText();
            var captchaInputSelector = context.element(2).GetText();
            var submitButtonSelector = context.element(3).GetText();

            this.PluginDslBridge.CompiledJavascript += "var calmeMexFinder = new FormFinderModel();\n";
            PluginDslBridge.CompiledJavascript += "var form = calmeMexFinder.createExceptionLoginForm(" + userNameInputSelector + ", " + passwordInputSelector + ", " + captchaInputSelector + ", " + submitButtonSelector + ");\n";
            this.PluginDslBridge.CompiledJavascript += "try{ \n";
            // The prefixed BookmarksManager is tried first. If that call throws, the fallback
            // FormsManager call uses a fixed namespace whatever the sandbox setting is.
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.prepareAndPushForm(form);\n";
            this.PluginDslBridge.CompiledJavascript += "} \n";
            this.PluginDslBridge.CompiledJavascript += "catch(e){ \n";
            this.PluginDslBridge.CompiledJavascript += "CalmeMex.FormsManager.prepareAndPushForm(form); \n";
            this.PluginDslBridge.CompiledJavascript += "} \n";

            return null;
        }

        public override object VisitFlagLoginFormNew(PluginScriptParser.FlagLoginFormNewContext context)
        {
            var formSelector = context.element(0).GetText();
            var userNameInputSelector = context.element(1).GetText();
            var passwordInputSelector = context.element(2).GetText();
            var passwordGeneratorInputSelector = "null";
            // The fifth element is optional; without it, the JavaScript literal null is passed. In
            // the call, the submit element (fourth) comes before the generator element (fifth).
            if (context.element(4) != null)
            {
                passwordGeneratorInputSelector = context.element(4).GetText();
            }
            var submitButtonSelector = context.element(3).GetText();

            this.PluginDslBridge.CompiledJavascript += "var calmeMexFinder = new FormFinderModel();\n";
            PluginDslBridge.CompiledJavascript += "var form = calmeMexFinder.createExceptionLoginFormNew(" + formSelector + ", " + userNameInputSelector + ", " + passwordInputSelector + ", " + submitButtonSelector + ", " + passwordGeneratorInputSelector + ");\n";


            this.PluginDslBridge.CompiledJavascript += "try{ \n";
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.prepareAndPushForm(form);\n";
            this.PluginDslBridge.CompiledJavascript += "} \n";
            this.PluginDslBridge.CompiledJavascript += "catch(e){ \n";
            this.PluginDslBridge.CompiledJavascript += "CalmeMex.FormsManager.prepareAndPushForm(form); \n";
            this.PluginDslBridge.CompiledJavascript += "} \n";

            return null;
        }

        public override object VisitFlagPasswordChangeForm(PluginScriptParser.FlagPasswordChangeFormContext context)
        {
            // Five elements in the order username, current password, captcha, new password and
            // submit, passed on in that order.
            var userNameInputSelector = context.element(0).GetText();
            var passwordInputSelector = context.element(1).GetText();
            var captchaInputSelector = context.element(2).GetText();
            var newPasswordInputSelector = context.element(3).GetText();
            var submitButtonSelector = context.element(4).GetText();

            this.PluginDslBridge.CompiledJavascript += "var calmeMexFinder = new FormFinderModel();\n";
            PluginDslBridge.CompiledJavascript += "var form = calmeMexFinder.createExceptionPasswordChangeForm(" + userNameInputSelector + ", " + passwordInputSelector + ", " + captchaInputSelector + ", " + newPasswordInputSelector + ", " + submitButtonSelector + ");\n";
            this.PluginDslBridge.CompiledJavascript += "try{ \n";
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.prepareAndPushForm(form);\n";
            this.PluginDslBridge.CompiledJavascript += "} \n";
            this.PluginDslBridge.CompiledJavascript += "catch(e){ \n";
            this.PluginDslBridge.CompiledJavascript += "CalmeMex.FormsManager.prepareAndPushForm(form); \n";
            this.PluginDslBridge.CompiledJavascript += "} \n";

            return null;
        }

        public override object VisitUpdateBookmark(PluginScriptParser.UpdateBookmarkContext context)
        {
            // The generated code saves only when a target bookmark is set; otherwise it does
            // nothing.
            PluginDslBridge.CompiledJavascript += "if(" + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark != null){ \n" + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark.save();\n}\n";

            return null;
        }

        public override object VisitPromptUpdateBookmark(PluginScriptParser.PromptUpdateBookmarkContext context)
        {
            PluginDslBridge.CompiledJavascript += "if(" + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark != null){\n " + JavascriptSandboxNamespace + "BookmarksManager.promptUserToValidateCapturedCredentials(" + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark.data);\n}\n";

            return null;
        }

        public override object VisitStashBookmarkUpdate(PluginScriptParser.StashBookmarkUpdateContext context)
        {
            // The stash message carries the target bookmark's data and is sent only when a target
            // exists. The commit message below is sent every time, with a null payload.
            PluginDslBridge.CompiledJavascript += "if(" + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark != null){ \n" + JavascriptSandboxNamespace + "Api.message.sendMessage(\"StashBookmarkUpdate\", " + JavascriptSandboxNamespace + "BookmarksManager.ScriptTargetBookmark.data);\n}\n";

            return null;
        }

        public override object VisitCommitBookmarkUpdate(PluginScriptParser.CommitBookmarkUpdateContext context)
        {
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "Api.message.sendMessage(\"CommitBookmarkUpdate\", null);\n";

            return null;
        }

        public override object VisitGoToScript(PluginScriptParser.GoToScriptContext context)
        {
            var pointerName = (string)Visit(context.stringParameter());

            // The pointer name is sent as a quoted string in a SetCurrentScriptPointer message.
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "Api.message.sendMessage(\"SetCurrentScriptPointer\", \"" + pointerName + "\");\n";

            return null;
        }

        public override object VisitTerminateScript(PluginScriptParser.TerminateScriptContext context)
        {
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "BookmarksManager.TerminateScript();\n";

            return null;
        }

        public override object VisitWaitForTab(PluginScriptParser.WaitForTabContext context)
        {
            var url = (string)Visit(context.stringParameter());

            // The URL is sent as a quoted string in a TransferScriptExecutionToUrl message.
            PluginDslBridge.CompiledJavascript += JavascriptSandboxNamespace + "Api.message.sendMessage(\"TransferScriptExecutionToUrl\", \"" + url + "\");\n";

            return null;
        }

        public override object VisitIfThen(PluginScriptParser.IfThenContext context)
        {
            PluginDslBridge.CompiledJavascript += "if(";

            // The boolean-expression visit writes the condition between the parentheses, for
            // example "x != null" from a found test.
            Visit(context.booleanExpression());

            PluginDslBridge.CompiledJavascript += "){\n";

            Visit(context.conditionalBlock());

            PluginDslBridge.CompiledJavascript += "}\n";

            return null;
        }

        public override object VisitLogInfo(PluginScriptParser.LogInfoContext context)
        {
            // The message is placed inside double quotes exactly as the string constant returned
            // it.
            var message = (string)Visit(context.stringParameter());
            PluginDslBridge.CompiledJavascript += "console.log(\"" + message + "\");\n";

            return null;
        }

        public override object VisitLogError(PluginScriptParser.LogErrorContext context)
        {
            var message = (string)Visit(context.stringParameter());
            PluginDslBridge.CompiledJavascript += "console.log(\"" + message + "\");\n";
            return null;
        }

        public override object VisitAlert(PluginScriptParser.AlertContext context)
        {
            var message = (string)Visit(context.alertMessage());
            var caption = context.alertCaption() == null ? null : Visit(context.alertCaption());
            if (caption != null)
            {
                var c = (string)caption;
            }
            PluginDslBridge.CompiledJavascript += "alert(\"" + message + "\");\n";

            return null;
        }

        public override object VisitDoClick(PluginScriptParser.DoClickContext context)
        {
            // The disabled attribute is removed first so that a disabled control can still receive
            // the simulated click. simulateClickEvent must exist in the page.
            PluginDslBridge.CompiledJavascript +=
                "$("
                + context.element().GetText() + ").removeAttr(\"disabled\"); \n " +
                "simulateClickEvent("
                + context.element().GetText() + ");\n";

            return null;
        }

        public override object VisitJavascript(PluginScriptParser.JavascriptContext context)
        {
            // The string's contents, without their outer quotes, are written as raw JavaScript
            // followed by a newline.
            PluginDslBridge.CompiledJavascript +=
                (string)Visit(context.stringParameter()) +
                "\n";

            return null;
        }

        public override object VisitDoSubmit(PluginScriptParser.DoSubmitContext context)
        {
            // Triggers submit on the element held by the named variable.
            PluginDslBridge.CompiledJavascript += "$(" + context.element().GetText() + ").submit(); \n";

            return null;
        }

        /// <summary>
        /// Only string results are written, wrapped in double quotes. Null or integer results write
        /// nothing, which suits visits such as BookmarkAttribute that have already written their
        /// own text.
        /// </summary>
        private void AppendStringParameter(object value)
        {
            if (value is string literal)
            {
                PluginDslBridge.CompiledJavascript += "\"" + literal + "\"";
            }
        }

        /// <summary>
        /// Returns without visiting its children, so nothing inside an on-error node is compiled.
        /// </summary>
        public override object VisitOnError(PluginScriptParser.OnErrorContext context)
        {
            return null;
        }
    }
}
