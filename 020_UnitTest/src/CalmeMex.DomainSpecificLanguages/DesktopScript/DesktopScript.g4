// DesktopScript: the desktop agent's auto-login language. Rebuilt from the repository's
// IDesktopScriptListener/Visitor (93 rules in this order, 22 labels) and the accessors,
// token names and token texts that DesktopDslScriptVisitor reads; keywords from the test
// scripts, the others spelled like their rules and labels (README lists them).
// A value rule ends with its value: the visitor takes the last child's result.
grammar DesktopScript;

script
    : statementBlock EOF
    ;

statementBlock
    : (statement SEMI?)*
    ;

statement
    : onErrorDirective
    | waitStatement
    | startProcessFunction
    | waitProcessFunction
    | bringToForegroundFunction
    | selectBookmarkFunction
    | interactiveSelectBookmarkFunction
    | launchUrlFunction
    | conditionalStatement
    | selectFunction
    | loggingProcedure
    | mouseFunctions
    | sendKeysFunction
    | sendTextFunction
    | saveChangesFunction
    ;

conditionalStatementBlock
    : LCURLY statementBlock RCURLY
    ;

conditionalStatement
    : whenVaultLaunchFunction
    | whenWindowFunction
    ;

onErrorDirective
    : ON_ERROR (TERMINATE | CONTINUE) ALERT_USER?   # onError
    ;

waitStatement
    : WAIT timeoutMilliseconds?     # wait
    ;

startProcessFunction
    : START_PROCESS executableName commandArgument? startIn? singleInstance? (morphs morphedExecutableName?)? timeoutMilliseconds?   # startProcess
    ;

singleInstance
    : SINGLE_INSTANCE
    ;

morphs
    : MORPHS
    ;

waitProcessFunction
    : WAIT_PROCESS secondary? processMatchOptions timeoutMilliseconds?    # waitProcess
    ;

secondary
    : SECONDARY
    ;

bringToForegroundFunction
    : BRING_TO_FOREGROUND bringToForegroundOptions timeoutMilliseconds?   # bringToForeground
    ;

bringToForegroundOptions
    : (BTF_SWITCH | BTF_THREAD_LINK | BTF_ALT_TAB | BTF_MIN_REST | BTF_RESTORE)?
    ;

processMatchOptions
    : executableName
    | CAPTION stringMatch? (bookmarkAttribute | concatenatedStringParameter)
    ;

selectBookmarkFunction
    : SELECT_BOOKMARK bookmarkMatchOptions? ALERT_USER?     # selectBookmark
    ;

bookmarkMatchOptions
    : (CAPTION | bookmarkControlText) stringMatch? bookmarkAttribute
    ;

bookmarkControlText
    : stringConstant
    ;

interactiveSelectBookmarkFunction
    : INTERACTIVE_SELECT_BOOKMARK selectOnly? injectUser? injectPassword? restrictTo? messsageToUser? allowBackgroundWindow?   # interactiveSelectBookmark
    ;

injectUser
    : INJECT_USER
    ;

injectPassword
    : INJECT_PASSWORD
    ;

selectOnly
    : SELECT_ONLY
    ;

restrict
    : RESTRICT_TO
    ;

restrictTo
    : restrict concatenatedStringParameter
    ;

messsageToUser
    : MESSAGE_TO_USER concatenatedStringParameter
    ;

allowBackgroundWindow
    : ALLOW_BACKGROUND_WINDOW
    ;

launchUrlFunction
    : LAUNCH_URL browserTarget   # launchUrl
    ;

whenVaultLaunchFunction
    : WHEN_VAULT_LAUNCH conditionalStatementBlock    # whenVaultLaunch
    ;

whenWindowFunction
    : WHEN_WINDOW windowCaption controlSelectOptions? windowSizeConstraints? (firstTime | everyTime)? poll? timeoutMilliseconds? conditionalStatementBlock   # whenWindow
    ;

selectFunction
    : SELECT_CONTROL controlSelectOptions   # selectControl
    | UNSELECT                              # unSelect
    ;

morphedExecutableName
    : concatenatedStringParameter
    ;

executableName
    : concatenatedStringParameter
    ;

browserTarget
    : concatenatedStringParameter
    ;

commandArgument
    : ARGUMENTS runtimeValueSource (PLUS runtimeValueSource)*
    ;

// Declared by the listener and visitor; no visitor code reads it, so no statement uses it
advancedCommandArgument
    : runtimeValueSource (PLUS runtimeValueSource)*
    ;

startIn
    : START_IN concatenatedStringParameter
    ;

runtimeValueSource
    : stringConstant
    | bookmarkAttribute
    ;

windowCaption
    : concatenatedStringParameter
    ;

windowSizeConstraints
    : windowSizeConstraint+
    ;

windowSizeConstraint
    : windowSizeConstraintQualifier unsignedInteger
    ;

windowSizeConstraintQualifier
    : HEIGHT_HIGHER_THAN
    | HEIGHT_LOWER_THAN
    | WIDTH_HIGHER_THAN
    | WIDTH_LOWER_THAN
    ;

poll
    : POLL
    ;

firstTime
    : FIRST_TIME
    ;

everyTime
    : EVERY_TIME
    ;

timeoutMilliseconds
    : unsignedInteger
    ;

controlSelectOptions
    : controlClass stringMatch? controlContentPattern? index? controlId?   # controlSelect
    ;

controlClass
    : CONTROL_CLASS
    ;

stringMatch
    : STARTS_WITH
    | CONTAINS
    | ENDS_WITH
    | REGEX
    ;

controlContentPattern
    : concatenatedStringParameter
    ;

index
    : INDEX unsignedInteger
    ;

controlId
    : HEX_INTEGER
    ;

loggingProcedure
    : logProcedure
    | alertProcedure
    ;

logProcedure
    : LOG_INFO concatenatedStringParameter    # logInfo
    | LOG_ERROR concatenatedStringParameter   # logError
    ;

alertProcedure
    : ALERT_INFO alertMessage (COMMA alertCaption)?    # alertInfo
    | ALERT_ERROR alertMessage (COMMA alertCaption)?   # alertError
    ;

alertMessage
    : concatenatedStringParameter
    ;

alertCaption
    : concatenatedStringParameter
    ;

concatenatedStringParameter
    : stringParameter (PLUS stringParameter)*
    ;

stringParameter
    : stringConstant
    | bookmarkAttribute
    ;

// Declared by the listener and visitor; no visitor code reads it, so no statement uses it
constant
    : unsignedInteger
    | stringConstant
    ;

unsignedInteger
    : INT   # integer
    ;

stringConstant
    : STRING_LITERAL
    ;

mouseFunctions
    : LEFT_CLICK mouseX COMMA mouseY    # leftClick
    ;

mouseX
    : unsignedInteger
    | horizontalMiddle
    ;

horizontalMiddle
    : HORIZONTAL_MIDDLE
    ;

mouseY
    : unsignedInteger
    | verticalMiddle
    ;

verticalMiddle
    : VERTICAL_MIDDLE
    ;

sendKeysFunction
    : SEND_KEYS anyWindow? sendKeysParameter+   # sendKeys
    ;

sendTextFunction
    : SEND_TEXT concatenatedStringParameter     # sendText
    ;

anyWindow
    : ANY_WINDOW
    ;

sendKeysParameter
    : modifierCombination
    | charModifier
    | knownKey
    | sendKeysConstant
    | sendKeysBookmarkAttribute
    ;

sendKeysConstant
    : stringConstant
    ;

sendKeysBookmarkAttribute
    : bookmarkAttribute
    ;

// The text of a bookmarkAttribute is parsed as a BookmarkAttribute enum name
bookmarkAttribute
    : staticBookmarkAttribute
    | dynamicBookmarkAttribute
    ;

staticBookmarkAttribute
    : bmAppArgument
    | bmAppPath
    | bmUserName
    | bmPassword
    | bmTitle
    | bmNotes
    | bmEnc1
    | bmEnc2
    | bmTemplateName
    | bmTemplateDescription
    ;

dynamicBookmarkAttribute
    : bmNewPassword
    | bmOldPassword
    ;

bmAppArgument : BM_APP_ARGUMENT ;
bmAppPath : BM_APP_PATH ;
bmUserName : BM_USER_NAME ;
bmPassword : BM_PASSWORD ;
bmTitle : BM_TITLE ;
bmNotes : BM_NOTES ;
bmEnc1 : BM_ENC1 ;
bmEnc2 : BM_ENC2 ;
bmTemplateName : BM_TEMPLATE_NAME ;
bmTemplateDescription : BM_TEMPLATE_DESCRIPTION ;
bmNewPassword : BM_NEW_PASSWORD ;
bmOldPassword : BM_OLD_PASSWORD ;

// CTRL+ALT+m: charModifier(CTRL) charModifier(+ALT) plusPrefixChar(+m) -> ^%(m)
modifierCombination
    : charModifier+ plusPrefixChar
    ;

charModifier
    : ALT
    | CTRL
    | SHIFT
    | plusPrefixCharModifier
    ;

plusPrefixChar
    : PLUS (knownKey | CHAR | INT | PLUS)
    ;

plusPrefixCharModifier
    : PLUS (ALT | CTRL | SHIFT)
    ;

// The text goes to SendKeysHelper.DeriveSendKeyForKnownKey (002/025): {ESC}, {DOWN}..., else {TEXT}
knownKey
    : TAB | DEL | ESCAPE | ENTER | BACKSPACE | HOME | END | INSERT
    | UP_ARROW | DOWN_ARROW | LEFT_ARROW | RIGHT_ARROW | PAGEUP | PAGEDOWN | PRINTSCREEN
    | KEYPAD_ADD | KEYPAD_SUBTRACT | KEYPAD_MULTIPLY | KEYPAD_DIVIDE
    | F1 | F2 | F3 | F4 | F5 | F6 | F7 | F8 | F9 | F10 | F11 | F12
    ;

saveChangesFunction
    : SAVE_CHANGES  # saveChanges
    ;

// Statements
ON_ERROR : 'OnError' ;
TERMINATE : 'Terminate' ;
CONTINUE : 'Continue' ;
ALERT_USER : 'AlertUser' ;
WAIT : 'Wait' ;
START_PROCESS : 'StartProcess' ;
ARGUMENTS : 'Arguments' ;
START_IN : 'StartIn' ;
SINGLE_INSTANCE : 'SingleInstance' ;
MORPHS : 'Morphs' ;
WAIT_PROCESS : 'WaitProcess' ;
SECONDARY : 'Secondary' ;
CAPTION : 'Caption' ;
BRING_TO_FOREGROUND : 'BringToForeground' ;
BTF_SWITCH : 'Switch' ;
BTF_THREAD_LINK : 'ThreadLink' ;
BTF_ALT_TAB : 'AltTab' ;
BTF_MIN_REST : 'MinRest' ;
BTF_RESTORE : 'Restore' ;
SELECT_BOOKMARK : 'SelectBookmark' ;
INTERACTIVE_SELECT_BOOKMARK : 'InteractiveSelectBookmark' ;
SELECT_ONLY : 'SelectOnly' ;
INJECT_USER : 'InjectUser' ;
INJECT_PASSWORD : 'InjectPassword' ;
RESTRICT_TO : 'RestrictTo' ;
MESSAGE_TO_USER : 'MessageToUser' ;
ALLOW_BACKGROUND_WINDOW : 'AllowBackgroundWindow' ;
LAUNCH_URL : 'LaunchUrl' ;
WHEN_VAULT_LAUNCH : 'WhenVaultLaunch' ;
WHEN_WINDOW : 'WhenWindow' ;
HEIGHT_HIGHER_THAN : 'HeightHigherThan' ;
HEIGHT_LOWER_THAN : 'HeightLowerThan' ;
WIDTH_HIGHER_THAN : 'WidthHigherThan' ;
WIDTH_LOWER_THAN : 'WidthLowerThan' ;
FIRST_TIME : 'FirstTime' ;
EVERY_TIME : 'EveryTime' ;
POLL : 'Poll' ;
SELECT_CONTROL : 'SelectControl' ;
UNSELECT : 'UnSelect' ;
INDEX : 'Index' ;
LOG_INFO : 'LogInfo' ;
LOG_ERROR : 'LogError' ;
ALERT_INFO : 'AlertInfo' ;
ALERT_ERROR : 'AlertError' ;
LEFT_CLICK : 'LeftClick' ;
HORIZONTAL_MIDDLE : 'HorizontalMiddle' ;
VERTICAL_MIDDLE : 'VerticalMiddle' ;
SEND_KEYS : 'SendKeys' ;
SEND_TEXT : 'SendText' ;
ANY_WINDOW : 'AnyWindow' ;
SAVE_CHANGES : 'SaveChanges' ;

// Enum.Parse'd texts: StringMatch and WindowControlClass (ControlEdit...; any other Control* is a custom class)
STARTS_WITH : 'StartsWith' ;
CONTAINS : 'Contains' ;
ENDS_WITH : 'EndsWith' ;
REGEX : 'Regex' ;
CONTROL_CLASS : 'Control' [A-Za-z0-9_]+ ;

// BookmarkAttribute names
BM_APP_ARGUMENT : 'bmAppArgument' ;
BM_APP_PATH : 'bmAppPath' ;
BM_USER_NAME : 'bmUserName' ;
BM_PASSWORD : 'bmPassword' ;
BM_TITLE : 'bmTitle' ;
BM_NOTES : 'bmNotes' ;
BM_ENC1 : 'bmEnc1' ;
BM_ENC2 : 'bmEnc2' ;
BM_TEMPLATE_NAME : 'bmTemplateName' ;
BM_TEMPLATE_DESCRIPTION : 'bmTemplateDescription' ;
BM_NEW_PASSWORD : 'bmNewPassword' ;
BM_OLD_PASSWORD : 'bmOldPassword' ;

// SendKeys modifiers and known keys
ALT : 'ALT' ;
CTRL : 'CTRL' ;
SHIFT : 'SHIFT' ;
TAB : 'TAB' ;
DEL : 'DEL' ;
ESCAPE : 'ESCAPE' ;
ENTER : 'ENTER' ;
BACKSPACE : 'BACKSPACE' ;
HOME : 'HOME' ;
END : 'END' ;
INSERT : 'INSERT' ;
UP_ARROW : 'UP_ARROW' ;
DOWN_ARROW : 'DOWN_ARROW' ;
LEFT_ARROW : 'LEFT_ARROW' ;
RIGHT_ARROW : 'RIGHT_ARROW' ;
PAGEUP : 'PAGEUP' ;
PAGEDOWN : 'PAGEDOWN' ;
PRINTSCREEN : 'PRINTSCREEN' ;
KEYPAD_ADD : 'KEYPAD_ADD' ;
KEYPAD_SUBTRACT : 'KEYPAD_SUBTRACT' ;
KEYPAD_MULTIPLY : 'KEYPAD_MULTIPLY' ;
KEYPAD_DIVIDE : 'KEYPAD_DIVIDE' ;
F1 : 'F1' ;
F2 : 'F2' ;
F3 : 'F3' ;
F4 : 'F4' ;
F5 : 'F5' ;
F6 : 'F6' ;
F7 : 'F7' ;
F8 : 'F8' ;
F9 : 'F9' ;
F10 : 'F10' ;
F11 : 'F11' ;
F12 : 'F12' ;

HEX_INTEGER : '0x' [0-9a-fA-F]+ ;
INT : [0-9]+ ;
// "" inside a string is one "
STRING_LITERAL : '"' ( '""' | ~["\r\n] )* '"' ;
PLUS : '+' ;
COMMA : ',' ;
SEMI : ';' ;
LCURLY : '{' ;
RCURLY : '}' ;
LINE_COMMENT : '//' ~[\r\n]* -> skip ;
BLOCK_COMMENT : '/*' .*? '*/' -> skip ;
WS : [ \t\r\n]+ -> skip ;
// One character (ALT+r, ALT+%); there is no identifier token
CHAR : ~[ \t\r\n] ;
