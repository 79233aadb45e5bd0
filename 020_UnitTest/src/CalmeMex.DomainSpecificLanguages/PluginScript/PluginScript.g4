// PluginScript: the SSO plugin's script language. Rebuilt from the pieces of the generated
// PluginScriptParser (token names and numbers 1-69, rules 0-42 in order, labels and context
// accessors); keywords from the test scripts, the others spelled like their labels.
grammar PluginScript;

// Rules 0-25: as in the parser's rule methods

script
    : (statement SEMI)+
    ;

statement
    : functionStatement
    | proceduralStatement
    | assignmentStatement
    | conditionalStatement
    | directives
    ;

functionStatement
    : findFunctions
    | injectJavascript
    ;

proceduralStatement
    : invokeEventProcedure
    | setElementProcedure
    | loggingProcedure
    | overlayProcedure
    | ignoreElementProcedure
    | flagProcedure
    | commitProcedure
    | jumpFunctions
    | redirectProcedure
    | targetProcedure
    ;

jumpFunctions
    : GOTO_SCRIPT LPAREN stringParameter RPAREN     # goToScript
    | WAIT_FOR_TAB LPAREN stringParameter RPAREN    # waitForTab
    | TERMINATE_SCRIPT LPAREN RPAREN                # terminateScript
    ;

ignoreElementProcedure
    : IGNORE_ELEMENT LPAREN stringParameter RPAREN  # ignoreElement
    ;

conditionalStatement
    : IF booleanExpression THEN conditionalBlock END_IF                                          # ifThen
    | WAIT timePeriod THEN conditionalBlock END_WAIT                                             # waitThen
    | WHEN findFunctions COMMA timePeriod THEN conditionalBlock ELSE conditionalBlock END_WHEN   # whenThen
    ;

conditionalBlock
    : (statement SEMI)+
    ;

redirectProcedure
    : REDIRECT_TO_URL LPAREN stringParameter RPAREN
    ;

targetProcedure
    : SET_LOGGED_IN_BOOKMARK_TARGET LPAREN RPAREN   # setLoggedInBookmarkTarget
    ;

findFunctions
    : FIND_BY_ID LPAREN stringParameter RPAREN                                      # findById
    | FIND_BY_NAME LPAREN stringParameter (COMMA elementIndex)? RPAREN              # findByName
    | FIND_INPUT_BY_TYPE LPAREN
        ( typeName (COMMA elementIndex)?
        | typeName COMMA elementValue (COMMA elementIndex)?
        ) RPAREN                                                                    # findInputByType
    | FIND_BY_TYPE LPAREN
        ( tagName COMMA typeName (COMMA elementIndex)?
        | tagName COMMA typeName COMMA elementValue (COMMA elementIndex)?
        ) RPAREN                                                                    # findByType
    | FIND_BY_CLASS LPAREN stringParameter (COMMA elementIndex)? RPAREN             # findByClass
    | FIND_BY_TAG LPAREN stringParameter (COMMA elementIndex)? RPAREN               # findByTag
    | FIND_BY_SELECTOR LPAREN stringParameter (COMMA elementIndex)? RPAREN          # findBySelector
    ;

injectJavascript
    : INJECT_JAVASCRIPT LPAREN stringParameter RPAREN   # javascript
    ;

flagProcedure
    : FLAG_LOGIN_FORM LPAREN element COMMA element COMMA element COMMA element RPAREN                       # flagLoginForm
    | FLAG_LOGIN_FORM_NEW LPAREN element COMMA element COMMA element COMMA element (COMMA element)? RPAREN  # flagLoginFormNew
    | FLAG_PASSWORD_CHANGE_FORM LPAREN element COMMA element COMMA element COMMA element COMMA element RPAREN  # flagPasswordChangeForm
    ;

booleanExpression
    : foundFunctions
    ;

foundFunctions
    : FOUND LPAREN element RPAREN       # found
    | NOT_FOUND LPAREN element RPAREN   # notFound
    ;

typeName
    : stringParameter
    ;

elementValue
    : stringParameter
    ;

tagName
    : stringParameter
    ;

invokeEventProcedure
    : DO_CLICK LPAREN element RPAREN    # doClick
    | DO_SUBMIT LPAREN element RPAREN   # doSubmit
    ;

setElementProcedure
    : SET_VALUE LPAREN element COMMA stringParameter RPAREN                 # setValue
    | SET_TEXT LPAREN element COMMA stringParameter RPAREN                  # setText
    | SET_UNSIMULATED_VALUE LPAREN element COMMA stringParameter RPAREN     # setUnsimulatedValue
    | FILL_PASSWORD_CHARACTER_SELECTION_INPUT LPAREN stringParameter COMMA stringParameter COMMA stringParameter RPAREN  # fillPasswordCharacterSelectionInput
    ;

loggingProcedure
    : logProcedure
    | alertProcedure
    ;

commitProcedure
    : UPDATE_BOOKMARK LPAREN RPAREN         # updateBookmark
    | PROMPT_UPDATE_BOOKMARK LPAREN RPAREN  # promptUpdateBookmark
    | STASH_BOOKMARK_UPDATE LPAREN RPAREN   # stashBookmarkUpdate
    | COMMIT_BOOKMARK_UPDATE LPAREN RPAREN  # commitBookmarkUpdate
    ;

logProcedure
    : LOG_INFO LPAREN stringParameter RPAREN    # logInfo
    | LOG_ERROR LPAREN stringParameter RPAREN   # logError
    ;

alertProcedure
    : ALERT LPAREN alertMessage (COMMA alertCaption)? RPAREN   # alert
    ;

alertMessage
    : stringParameter
    ;

alertCaption
    : stringParameter
    ;

// Rules 26-42: from the context classes and the visitors

overlayProcedure
    : SHOW_OVERLAY LPAREN stringParameter RPAREN    # showOverlay
    | HIDE_OVERLAY LPAREN RPAREN                    # hideOverlay
    ;

directives
    : onErrorDirective
    | runWhenDirective
    ;

onErrorDirective
    : ON_ERROR (TERMINATE | CONTINUE) ALERT_USER?   # onError
    ;

runWhenDirective
    : RUN_WHEN (DOCUMENT_COMPLETE | NAVIGATE_COMPLETE)  # runWhen
    ;

assignmentStatement
    : element ASSIGN expression     # assignElement
    ;

attribute
    : bookmarkAttribute
    ;

bookmarkAttribute
    : TITLE
    | USERNAME
    | PASSWORD
    | NOTES
    | ENC1
    | ENC2
    | ENC3
    | NEWPASSWORD
    ;

stringParameter
    : stringConstant
    | element
    | attribute
    ;

expression
    : variable
    | functionStatement
    | constant
    ;

element
    : variable
    ;

variable
    : identifier
    ;

timePeriod
    : unsignedInteger
    ;

elementIndex
    : unsignedInteger
    ;

identifier
    : IDENT
    ;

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

// Tokens 1-69, in the parser's order

SET_LOGGED_IN_BOOKMARK_TARGET : 'SetLoggedInBookmarkTarget' ;
REDIRECT_TO_URL : 'RedirectToUrl' ;
FILL_PASSWORD_CHARACTER_SELECTION_INPUT : 'FillPasswordCharacterSelectionInput' ;
FLAG_LOGIN_FORM : 'FlagLoginForm' ;
FLAG_LOGIN_FORM_NEW : 'FlagLoginFormNew' ;
FLAG_PASSWORD_CHANGE_FORM : 'FlagPasswordChangeForm' ;
CANCEL_PASSWORD_CHANGE : 'CancelPasswordChange' ;
ALERT : 'Alert' ;
PROMPT_UPDATE_BOOKMARK : 'PromptUpdateBookmark' ;
STASH_BOOKMARK_UPDATE : 'StashBookmarkUpdate' ;
IGNORE_ELEMENT : 'IgnoreElement' ;
COMMIT_BOOKMARK_UPDATE : 'CommitBookmarkUpdate' ;
UPDATE_BOOKMARK : 'UpdateBookmark' ;
IF : 'If' ;
WAIT : 'Wait' ;
THEN : 'Then' ;
WHEN : 'When' ;
END_WHEN : 'EndWhen' ;
ELSE : 'Else' ;
END_WAIT : 'EndWait' ;
END_IF : 'EndIf' ;
FOUND : 'Found' ;
NOT_FOUND : 'NotFound' ;
LOG_INFO : 'LogInfo' ;
LOG_ERROR : 'LogError' ;
SHOW_OVERLAY : 'ShowOverlay' ;
HIDE_OVERLAY : 'HideOverlay' ;
GOTO_SCRIPT : 'GoToScript' ;
TERMINATE_SCRIPT : 'TerminateScript' ;
WAIT_FOR_TAB : 'WaitForTab' ;
ON_ERROR : 'OnError' ;
TERMINATE : 'Terminate' ;
CONTINUE : 'Continue' ;
ALERT_USER : 'AlertUser' ;
RUN_WHEN : 'RunWhen' ;
DOCUMENT_COMPLETE : 'DocumentComplete' ;
NAVIGATE_COMPLETE : 'NavigateComplete' ;
SET_VALUE : 'SetValue' ;
SET_UNSIMULATED_VALUE : 'SetUnsimulatedValue' ;
SET_TEXT : 'SetText' ;
FIND_BY_ID : 'FindById' ;
FIND_BY_NAME : 'FindByName' ;
FIND_BY_TYPE : 'FindByType' ;
FIND_INPUT_BY_TYPE : 'FindInputByType' ;
FIND_BY_CLASS : 'FindByClass' ;
FIND_BY_TAG : 'FindByTag' ;
FIND_BY_SELECTOR : 'FindBySelector' ;
DO_CLICK : 'DoClick' ;
DO_SUBMIT : 'DoSubmit' ;
INJECT_JAVASCRIPT : 'InjectJavascript' ;
TITLE : 'bmTitle' ;
USERNAME : 'bmUsername' ;
NEWPASSWORD : 'bmNewPassword' ;
PASSWORD : 'bmPassword' ;
NOTES : 'bmNotes' ;
ENC1 : 'bmEnc1' ;
ENC2 : 'bmEnc2' ;
ENC3 : 'bmEnc3' ;
INT : [0-9]+ ;
WS : [ \t\r\n]+ -> skip ;
STRING_LITERAL : '"' ~["\r\n]* '"' ;
IDENT : [a-zA-Z_] [a-zA-Z_0-9]* ;
LCURLY : '{' ;
RCURLY : '}' ;
LPAREN : '(' ;
RPAREN : ')' ;
SEMI : ';' ;
ASSIGN : ':=' ;
COMMA : ',' ;
