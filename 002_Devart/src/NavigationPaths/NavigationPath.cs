namespace NavigationPaths
{
    using System.Collections.Generic;
    
    using Devart.SytaTor.SqlServer.AddIn;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Represents an internal stucture item that makes navigation among Object Explorer nodes
    /// </summary>
    internal class NavigationPath : IExplorerNavigationPath
    {
        /// <summary>
        /// Child paths of this level; index 0 is the one exposed through NextPath, and further
        /// entries are alternative branches.
        /// </summary>
        private readonly List<IExplorerNavigationPath> pathes = new List<IExplorerNavigationPath>();

        #region IExplorerNavigationPath interface

        /// <summary>
        /// Navigation path value.
        /// </summary>
        public object PathValue { get; set; }

        /// <summary>
        /// Navigation path type.
        /// </summary>
        public string PathType { get; set; }

        /// <summary>
        /// Next level <see cref="IExplorerNavigationPath"/>.
        /// </summary>
        public IExplorerNavigationPath NextPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads the first branch, so an empty list gives null rather than throwing.
                return this.GetNextPath(0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replaces the first branch when one exists, otherwise appends it as the first.
                this.SetNextPath(0, value);
            }
        }

        /// <summary>
        /// Gets next level <see cref="IExplorerNavigationPath"/> elements count.
        /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPathesCount()
        {
            return this.pathes.Count;
        }

        /// <summary>
        /// Gets next level <see cref="IExplorerNavigationPath"/> element by index.
        /// </summary>
        /// <param name="index">Path index.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IExplorerNavigationPath GetNextPath(int index)
        {
            // An index at or past the end gives null instead of an exception; a negative index
            // still throws.
            if (this.pathes.Count <= index)
            {
                return null;
            }

            return this.pathes[index];
        }

        /// <summary>
        /// Sets next level <see cref="IExplorerNavigationPath"/> element by index.
        /// </summary>
        /// <param name="index">Path index.</param>
        /// <param name="path">Path.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNextPath(int index, IExplorerNavigationPath path)
        {
            // An index past the end appends at the end rather than at that index, so
            // SetNextPath(5, p) on an empty list stores p at 0.
            if (this.pathes.Count > index)
            {
                this.pathes[index] = path;
            }
            else
            {
                this.pathes.Add(path);
            }
        }

        /// <summary>
        /// Adds path to next level <see cref="IExplorerNavigationPath"/> elements collection.
        /// </summary>
        /// <param name="path">Path.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddNextPath(IExplorerNavigationPath path)
        {
            this.pathes.Add(path);
        }

        /// <summary>
        /// Removes path from next level <see cref="IExplorerNavigationPath"/> elements collection.
        /// </summary>
        /// <param name="index">Path index.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveNextPath(int index)
        {
            // An index at or past the end is ignored.
            if (this.pathes.Count > index)
            {
                this.pathes.RemoveAt(index);
            }
        }

        /// <summary>
        /// Indicates if path value is regexp.
        /// </summary>
        public bool IsRegexp { get; set; }

        #endregion
    }
}
