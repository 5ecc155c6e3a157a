/*
 * A help topic made of a title, target, description and order, plus a tag that can be replaced
 * later. Values are read through getter methods. ToString returns the title, so list controls that
 * display an item's text show the title. The constructors chain from fewest to most arguments,
 * each setting its extra field after the shorter one runs.
 */
using System.Runtime.CompilerServices;

namespace TopicModel
{
    internal class TopicItem
    {
        // Fields
        private string title;
        private string target;
        private string description;
        private int order;
        private object tag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopicItem(string title, string target, int order)
        {
            this.title = title;
            this.target = target;
            // Starts as empty rather than null, so a topic built without a description still
            // measures and draws as an empty string. The longer constructor overwrites it with
            // whatever is passed, which may be null.
            this.description = string.Empty;
            this.order = order;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopicItem(string title, string target, string description, int order)
            : this(title, target, order)
        {
            this.description = description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopicItem(string title, string target, string description, int order, object tag)
            : this(title, target, description, order)
        {
            // The tag stays null unless given here or through SetTag.
            this.tag = tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTitle()
        {
            return this.title;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTarget()
        {
            return this.target;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDescription()
        {
            return this.description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetOrder()
        {
            return this.order;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetTag()
        {
            return this.tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTag(object tag)
        {
            // The tag is the only value that can change after construction.
            this.tag = tag;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.title;
        }
    }
}
