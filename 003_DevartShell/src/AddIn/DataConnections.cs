using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Docking;

namespace Devart.SytaTor
{
	public delegate void DataObjectCreatedEventHandler(object sender, EventArgs e);

	public delegate void ConnectionEventHandler(object sender, EventArgs e);

	/// <summary>
	/// A database connection known to the program.
	/// </summary>
	public interface IDataConnection
	{
		IDataConnectionSupport ConnectionSupport { get; }
	}

	public interface IDataConnectionSupport
	{
		string ConnectionString { get; }
		string Database { get; }
		Guid Provider { get; }
		void CreateDatabaseObject();
	}

	public interface IDataConnectionService
	{
		int Count { get; }
		IDataConnection PromptAndAddConnection(Guid provider, bool activate);
		IDataConnection GetDefaultConnection(Guid provider);

		/// <summary>
		/// Finds the connection of a provider that has the given connection string.
		/// </summary>
		IDataConnection FindConnection(Guid provider, string connectionString, string database);
	}

	/// <summary>
	/// A database object that can give the script that alters it.
	/// </summary>
	public interface IDbObject
	{
		string Name { get; }
		string ObjectType { get; }
		IDataConnectionSupport ConnectionSupport { get; }
		string GetAlterText(object target, object options);
	}

	/// <summary>
	/// The database explorer: its window, its selected connection and its events.
	/// </summary>
	public interface IExplorerService
	{
		IDataConnection CurrentConnection { get; set; }
		IHierarchyWindow HierarchyWindow { get; }
		IWindow Window { get; }
		void RefreshNodes(IDataConnectionSupport owner, ICollection<string> paths);
		event DataObjectCreatedEventHandler DataObjectCreated;
		event ConnectionEventHandler CurrentConnectionChanged;
	}
}
