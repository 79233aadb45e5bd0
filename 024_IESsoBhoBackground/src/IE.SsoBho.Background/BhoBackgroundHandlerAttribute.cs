using System;


namespace CalmeMex.IE.SsoBho.Background
{
     /// <summary>
     /// Attribute to mark background service methods.
     /// </summary>
     [AttributeUsage(AttributeTargets.Method)]
     public class BhoBackgroundHandlerAttribute : Attribute {


          /// <summary>
          /// Attribute that marks BhoBackgroundService methods.
          /// </summary>
          public BhoBackgroundHandlerAttribute()
          {
               
          }

     }
}
