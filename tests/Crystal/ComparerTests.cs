/*
 * Checks DynamicComparer, which orders objects from a comma-separated list of property names. A
 * leading minus makes a name descending, and later names break ties. The Person data is built so
 * each sort string gives a distinct order of the four names, which Sort reads back by
 * concatenating their ToString results. The cases cover text, numbers, nullables, enums, dates, a
 * computed property, struct items, an empty list and an unknown name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalralin.Utilities;
using Xunit;

namespace Quabenor.Tests.Crystal
{
    public class ComparerTests
    {
        public enum Kind { Low, High }
        public class Person : IComparable<Person>
        {
            public string Name { get; set; }
            public string City { get; set; }
            public int Year { get; set; }
            public int? Score { get; set; }
            public Kind Kind { get; set; }
            public DateTime Born { get; set; }
            public string Mail => Name + "@" + City;
            /// <summary>
            /// Used when no property is given: year first, then ordinal name.
            /// </summary>
            public int CompareTo(Person o) => Year != o.Year ? Year.CompareTo(o.Year) : string.CompareOrdinal(Name, o.Name);
            public override string ToString() => Name;
        }
        public struct Point2 { public int X { get; set; } public string Tag { get; set; } }

        static List<Person> People() => new List<Person> {
            new Person { Name = "b", City = "Oslo", Year = 1990, Score = 5, Kind = Kind.High, Born = new DateTime(2001, 1, 1) },
            new Person { Name = "a", City = null, Year = 1980, Score = null, Kind = Kind.Low, Born = new DateTime(2003, 1, 1) },
            new Person { Name = "c", City = "Bonn", Year = 1990, Score = 1, Kind = Kind.Low, Born = new DateTime(2002, 1, 1) },
            new Person { Name = "d", City = "Oslo", Year = 1970, Score = 5, Kind = Kind.High, Born = new DateTime(2000, 1, 1) } };

        static string Sort(string orderBy) { var l = People(); l.Sort(new DynamicComparer<Person>(orderBy)); return string.Concat(l); }

        [Fact]
        public void C17_SortsByPropertyList()
        {
            // Property names match regardless of case, and the space after the comma is tolerated.
            // Descending year puts b and c (1990) first, tied and ordered by name, then a (1980)
            // and d (1970).
            Assert.Equal("bcad", Sort("-year, name"));
            // Year gives d, then a, then the 1990 tie, where Bonn before Oslo puts c ahead of b.
            Assert.Equal("dacb", Sort("year,city,mail,-name"));   // four properties, three of them text, after the first
            // The null score sorts first (a), then 1 (c). b and d tie on score and city, and the
            // computed mail b@Oslo precedes d@Oslo.
            Assert.Equal("acbd", Sort("score,city,mail,-name"));  // a nullable first
            // CompareTo orders by year, then name: d 1970, a 1980, b and c 1990.
            Assert.Equal("dabc", Sort(""));              // no property: T's own CompareTo
        }

        [Fact]
        public void NullsNullablesEnumsDatesAndStructs()
        {
            Assert.Equal("acbd", Sort("city,name"));     // null city first
            Assert.Equal("bdca", Sort("-city,name"));    // descending puts it last
            Assert.Equal("acbd", Sort("score,name"));    // null score first, then 1, then 5
            Assert.Equal("acbd", Sort("kind,name"));     // enum
            // Born ascending gives d, b, c, a.
            Assert.Equal("dbca", Sort("born"));          // DateTime
            // Score 5 comes first, with the later year putting b before d. Then comes c with 1,
            // and a's null comes last.
            Assert.Equal("bdca", Sort("-score,-year,name"));

            var pts = new List<Point2> { new Point2 { X = 2, Tag = "x" }, new Point2 { X = 1, Tag = "y" }, new Point2 { X = 2, Tag = "a" } };
            // Works on a value type: descending X puts the two 2s ahead of the 1, and tag orders a
            // before x.
            pts.Sort(new DynamicComparer<Point2>("-x,tag"));
            Assert.Equal("axy", string.Concat(pts.Select(p => p.Tag)));
            // An unknown property name fails when the comparer is built, not when it first
            // compares.
            Assert.Throws<ArgumentException>(() => new DynamicComparer<Person>("nosuch"));
        }
    }
}
