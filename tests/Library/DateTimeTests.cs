/*
 * Checks that Date and TimeStamp parse their written and culture-invariant forms, compare through
 * operators, and carry overflow from one field into the next when adding or subtracting. Equality
 * goes through the types' == operator.
 */
using System;
using lannevik.Types;
using Xunit;

namespace Tests.Library
{
	// Dates and times.
	public class DateTimeTests
	{
		[Fact]
		public void DateReadsItsWrittenForms()
		{
			var expected = new Date(2024, 3, 5);
			// The dotted day.month.year form, the ISO year-month-day form and the slashed
			// month/day/year form must all give the same date.
			Assert.True(new Date((Text)"05.03.2024") == expected);
			Assert.True(new Date((Text)"2024-03-05") == expected);
			Assert.True(new Date((Text)"03/05/2024") == expected);
			Assert.True(Date.ParseCultureInvariant(expected.ToCultureInvariant()) == expected);
		}

		[Fact]
		public void AddingMonthsCarriesIntoTheNextYear()
		{
			var date = new Date(2024, 11, 15);
			// Month 11 plus 3 is month 14, which carries to month 2 of the following year.
			date.Add(0, 3, 0);
			Assert.True(date == new Date(2025, 2, 15));
		}

		[Fact]
		public void TimeStampRoundTripsThroughItsInvariantForm()
		{
			var stamp = new TimeStamp(2023, 12, 31, 23, 59, 58);
			TimeStamp back = TimeStamp.ParseCultureInvariant(stamp.ToCultureInvariant());
			Assert.Equal(new DateTime(2023, 12, 31, 23, 59, 58), back.ToDateTime());
			// Midnight of the next year compares greater than 23:59:58.
			Assert.True(new TimeStamp(2024, 1, 1, 0, 0, 0) > back);
		}

		[Fact]
		public void AddingAndSubtractingTimeCarriesIntoTheDate()
		{
			var stamp = new TimeStamp(2023, 12, 31, 23, 30, 0);
			// The fourth argument is hours, so 23:30 plus one hour crosses midnight into the next
			// day. Subtracting 45 minutes then crosses back.
			stamp.Add(0, 0, 0, 1, 0, 0);
			Assert.Equal(new DateTime(2024, 1, 1, 0, 30, 0), stamp.ToDateTime());
			stamp.Sub(0, 0, 0, 0, 45, 0);
			Assert.Equal(new DateTime(2023, 12, 31, 23, 45, 0), stamp.ToDateTime());
		}

		[Fact]
		public void LocalTimeComesFromTheClock()
		{
			DateTime before = DateTime.Now.AddSeconds(-2);
			DateTime now = TimeStamp.Now.ToDateTime();
			Assert.InRange(now, before, DateTime.Now.AddSeconds(1));
		}
	}
}
