namespace CalmeMex.Data.Common
{
    /// <summary>
    /// Marks the assembly whose EF conventions EventMonitorContext adds (typeof(BaseModel).Assembly); the monitor's models do not derive from it
    /// </summary>
    public abstract class BaseModel
    {
    }
}

// Named by ActiveDirectoryConvention.cs's using; it holds no type that the monitor uses.
namespace CalmeMex.Data.Common.Conventions
{
}
