/*
 * Holds the database server settings, stored through protobuf tags, and exposes a lazily loaded
 * shared instance. ServerConnection and DatabaseName return the custom values when
 * IsUsingCustomServer is set, else the bundled ones. SetCustomServer turns that flag on and
 * returns the same object so calls can be chained.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Database {
	[Serializable]
	[ProtoContract]
	public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider {
		static ConfigDbServer instance;

		/// <summary>
		/// This field has no ProtoMember tag, unlike the others, and it is only returned when
		/// IsUsingCustomServer is false.
		/// </summary>
		public ServerConnection BundledServerConnection;
		[ProtoMember(1)]
		public string BundledServerDatabaseName;

		[ProtoMember(2)]
		public bool IsUsingCustomServer;
		[ProtoMember(3)]
		public ServerConnection CustomServerConnection;
		private string customServerDatabaseName;
		[ProtoMember(4)]
		public string CustomServerDatabaseName { [MethodImpl(MethodImplOptions.NoInlining)] get => customServerDatabaseName; [MethodImpl(MethodImplOptions.NoInlining)] set => customServerDatabaseName = value; }

		[ProtoMember(5)]
		public string CustomDataDirectory;


		/// <summary>
		/// The first read builds a fresh object and keeps whatever Load returns for every later
		/// read.
		/// </summary>
		public static ConfigDbServer I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigDbServer().Load()); }

		public ServerConnection ServerConnection { [MethodImpl(MethodImplOptions.NoInlining)] get {
				if (IsUsingCustomServer) {
					return CustomServerConnection;
				}
				return BundledServerConnection;
			}
		}
		public string DatabaseName { [MethodImpl(MethodImplOptions.NoInlining)] get {
				if (IsUsingCustomServer) {
					return CustomServerDatabaseName;
				}
				return BundledServerDatabaseName;
			}
		}
		public string DataDirectory { [MethodImpl(MethodImplOptions.NoInlining)] get {
				// Only the drive root is checked. For "D:\Data\db", an existing D:\ is enough even
				// if the folder itself is missing.
				if (!string.IsNullOrWhiteSpace(CustomDataDirectory) &&
					Directory.Exists(System.IO.Path.GetPathRoot(CustomDataDirectory))) {
					return CustomDataDirectory;
				}
				return $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\CalsaLia\\h2ndb";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigDbServer Load() {
			string oldPath = Environment.CurrentDirectory + "\\Config\\DbServer.cg";
			// The old file is moved only when nothing exists at Path yet, so an existing file at
			// Path is never overwritten.
			if (File.Exists(oldPath) && !File.Exists(Path)) {
				File.Move(oldPath, Path);
			}

			return base.Load();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigDbServer SetCustomServer(ServerConnection serverConnection, string databaseName) {
			IsUsingCustomServer = true;

			CustomServerConnection = serverConnection;

			CustomServerDatabaseName = databaseName;

			return this;
		}
	}
}
