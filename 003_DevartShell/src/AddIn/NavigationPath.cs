using System.Collections.Generic;

namespace Devart.Shell
{
	/// <summary>
	/// A path to an object in an explorer tree: each step has a value to match, plain or a regular
	/// expression, and a type, and is followed by the steps that may come next.
	/// </summary>
	public class NavigationPath
	{
		private readonly List<NavigationPath> nextPathes = new List<NavigationPath>();

		public object PathValue { get; set; }
		public string PathType { get; set; }
		public bool IsRegexp { get; set; }

		/// <summary>
		/// The first of the next steps; setting it replaces that one.
		/// </summary>
		public NavigationPath NextPath
		{
			get { return nextPathes.Count > 0 ? nextPathes[0] : null; }
			set
			{
				if (nextPathes.Count > 0)
					nextPathes[0] = value;
				else
					nextPathes.Add(value);
			}
		}

		public IList<NavigationPath> NextPathes
		{
			get { return nextPathes; }
		}
	}
}
