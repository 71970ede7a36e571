/*
 * A graph vertex that holds a string id and an IVector2 position, with an internal visited flag;
 * vertices compare equal by id alone.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class Vertex : IEquatable<Vertex>
    {
        private string id;
        private IVector2 data;

        internal bool visited;

        public Vertex(string id, IVector2 data)
        {
            this.id = id;
            this.data = data;
        }

        public Vertex(IVector2 data)
        {
            this.data = data;
        }

        public Vertex()
        {
        }

        /// <summary>
        /// Ids are compared as strings, so vertices with equal ids but different data are equal,
        /// and so are two vertices whose ids are both null.
        /// </summary>
        public bool Equals(Vertex other)
        {
            if (other == null)
            {
                return false;
            }

            return this.id == other.id;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this.id + "," + this.data.ToString();
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public IVector2 Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
