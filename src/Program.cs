using System;

namespace seltaLia
{
	/// <summary>
	/// Starts the Security console standalone.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Arguments: user, password, connection (default: the first connection of Protec.oia). Without a user, the login prompt asks them.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			bool bShowLogin = args.Length == 0;
			string strConnection = args.Length > 2 ? args[2] : null;
			SCProtec.EditorParamsStruct switches = new SCProtec.EditorParamsStruct();
			switches.bShowCategory = true;

			using (SCProtec protec = new SCProtec(bShowLogin ? "" : args[0], args.Length > 1 ? args[1] : "", strConnection,
				"PROTEC", "PROTEC", 0, true, bShowLogin, switches))
			{
				protec.OnProtecTerminate += (sender, e) => System.Windows.Forms.Application.ExitThread();
				System.Windows.Forms.Application.Run();
			}
		}
	}
}
