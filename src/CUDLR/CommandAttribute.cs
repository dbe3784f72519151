///  <summary>
///  Contains things which are used by CUDLR to control what can be called within the standalone player,
///  via a web browser.
///  </summary>
namespace CUDLR
{
	/// <summary>
	/// Attribute class which makes the method callable via the CUDLR interface.
	/// The method should be inside a class and the static method should have
	/// the following signature:
	///
	/// static void [Method](string[] args)
	///
	/// If no arguments are required in the method, you can instead
	/// provide a function without arguments. This should have the signature:
	///
	/// static void [Method]()
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class CommandAttribute : System.Attribute
	{
		public string m_command;
		public string m_help;
		public bool m_runOnMainThread;
		/// <summary>
		/// The constructor does not set this, so it is null until assigned.
		/// </summary>
		public Callback m_callback;

		/// <summary>
		/// CallbackSimple matches the no-argument method form described above, and Callback matches
		/// the string[] form.
		/// </summary>
		public delegate void CallbackSimple();
		public delegate void Callback(string[] args);


		/// <summary>
		/// Initializes a new instance of the <see cref="CUDLR.CommandAttribute"/> class.
		/// </summary>
		/// <param name="cmd">The command name, as it will appear in the shell.</param>
		/// <param name="help">The help text used when using the help command.</param>
		/// <param name="runOnMainThread">Run the underlying method on the main thread.</param>
		public CommandAttribute(string cmd, string help, bool runOnMainThread = true)
		{
			m_command = cmd;
			m_help = help;
			// Defaults to true, so methods run on the main thread unless the attribute passes
			// false.
			m_runOnMainThread = runOnMainThread;
		}
	}
}
