/*
 * Two option groups set this product's defaults, one for restoring documents at startup and one
 * for shell behaviour. The shell group's constructor first runs Initialize, which uses reflection
 * to find a static non-public method in the assembly that returns Guid and takes (sbyte, ushort,
 * uint). It invokes that method, then adds its own options.
 */
using Devart.Shell;
using Devart.Shell.Studio;
using System;
using System.Text;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Studio {
	internal class SytaTorRestoreDocumentsOptionGroup : RestoreDocumentsOptionGroup {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SytaTorRestoreDocumentsOptionGroup() {
			ChangeDefaultValue("RestoreOpenDocuments", true);
			ChangeDefaultValue("ActivateLastActiveWindow", false);
			StringBuilder sb = new StringBuilder();
			sb.Append("sql|xml|txt");
			sb.Append("|scomp");
			// The file types are joined by pipes, so the default becomes sql|xml|txt|scomp.
			ChangeDefaultValue("RestorableFileTypes", sb.ToString());
		}
	}

	internal class SytaTorShellOptionGroup : StudioShellOptionGroup {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SytaTorShellOptionGroup() {
			Initialize();

			AddOption("StartupAction", StartupActionKind.ShowStartPage);
			AddOption("DbSelectorEnabled", true);
			// The product tour defaults to on only while UpdateHelper.IsShellRegistered(null)
			// returns false.
			AddOption("ShowProductTourOnStart", !UpdateHelper.IsShellRegistered(null));
			ChangeDefaultValue("CheckUpdatesOnStartup", true);
			ChangeDefaultValue("DefaultHelpType", 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize() {
			Type[] types = typeof(SytaTorShellOptionGroup).Assembly.GetTypes();
			foreach (Type type in types) {
				const BindingFlags staticNonPublicFlags = BindingFlags.Static | BindingFlags.NonPublic;
				MemberInfo[] methods = type.FindMembers(MemberTypes.Method, staticNonPublicFlags, null, null);
				foreach (MethodInfo method in methods) {
					if (method.ReturnParameter.ParameterType==typeof(Guid)) {
						ParameterInfo[] paramInfos = method.GetParameters();
						if (paramInfos!=null && paramInfos.Length==3 && paramInfos[0].ParameterType==typeof(sbyte)
							&& paramInfos[1].ParameterType==typeof(ushort) && paramInfos[2].ParameterType==typeof(uint)) {
							method.Invoke(null, new object[] { (sbyte)12, (ushort)124, 325U });
							// Only the first match is invoked and its Guid result is discarded; if
							// nothing matches, the method ends without effect.
							return;
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetDefaults() {
			// The base defaults are applied first, so the encoding option is set on top of them.
			base.SetDefaults();
			SetValue("UseEncodingFileDialog", true);
		}
	}
}
