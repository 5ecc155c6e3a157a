/*
 * Holds the connection details of one explorer node as eight independent read-write values, and
 * makes copies of them. Clone builds a new instance and passes each value through its property
 * setter; because the fields are strings and a bool, the copy can then be changed without
 * affecting the original.
 */
using System;
using Devart.SytaTor.SqlServer.AddIn;
using Devart.Shell;

namespace ConnectionModels
{
	internal class ConnectionNodeInfo : IDbExplorerNode, IDbExplorerNodeConnectionProperties, ICloneable
	{
		/// <summary>
		/// Leaves every string null and the flag false until the caller sets them.
		/// </summary>
		public ConnectionNodeInfo()
		{
		}

		#region IDbExplorerNode Members

		public string ConnectionString
		{
			get { return this.connectionString; }
			set { this.connectionString = value; }
		}

		public string InstanceName
		{
			get { return this.instanceName; }
			set { this.instanceName = value; }
		}

		public string ServerName
		{
			get { return this.serverName; }
			set { this.serverName = value; }
		}

		public string User
		{
			get { return this.user; }
			set { this.user = value; }
		}

		public string Password
		{
			get { return this.password; }
			set { this.password = value; }
		}

		public string DatabaseName
		{
			get { return this.databaseName; }
			set { this.databaseName = value; }
		}

		public string ObjectName
		{
			get { return this.objectName; }
			set { this.objectName = value; }
		}

		public bool IsDatabaseNode
		{
			get { return this.isDatabaseNode; }
			set { this.isDatabaseNode = value; }
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// A value added as a new field stays null or false in copies unless it is also listed in
		/// this initializer.
		/// </summary>
		public object Clone()
		{
			return new ConnectionNodeInfo
				{
					ConnectionString = this.ConnectionString,
					InstanceName = this.InstanceName,
					DatabaseName = this.DatabaseName,
					ServerName = this.ServerName,
					User = this.User,
					Password = this.Password,
					ObjectName = this.ObjectName,
					IsDatabaseNode = this.IsDatabaseNode
				};
		}

		#endregion

		private string connectionString;
		private string instanceName;
		private string serverName;
		private string user;
		private string password;
		private string databaseName;
		private string objectName;
		private bool isDatabaseNode;
	}
}
