/// <summary>
/// The CalmeMex.Desktop.Service.ServiceProvider namespace.
/// </summary>
namespace CalmeMex.Desktop.Service.ServiceProvider
{
	#region Usings
	#endregion

	/// <summary>
	/// The ProviderBase class.
	/// </summary>
	public abstract class ProviderBase
	{
		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="Online"/> value for this instance.
		/// </summary>
		/// <value>
		/// The <see cref="Nullable{bool}"/> online value.
		/// </value>
		public bool? Online { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see
		/// cref="ProviderBase"/> class.
		/// </summary>
		protected ProviderBase()
		{
		}

		#endregion
	}
}
