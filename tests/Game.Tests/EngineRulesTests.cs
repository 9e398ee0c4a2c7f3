using System;
using System.Collections.Generic;
using SYRIVO.GameShared;
using Xunit;

namespace Game.Tests
{
    // The first commit's own rules that the engine's jobs rest on: money arithmetic, the seeded
    // random numbers, and the task schedule.
    public class EngineRulesTests
    {
        [Fact]
        public void BigIntParsesPlainSplitAndScientificForms()
        {
            Assert.Equal(1234L, BigInt.Parse("1234.9").LongValue());
            Assert.Equal(1230000L, BigInt.Parse("123;4").LongValue());
            BigInt sci = BigInt.Parse("1.5E20");
            Assert.Equal(150000L, sci.M);
            Assert.Equal(15, sci.E);
            Assert.Equal("1.50000E+20", sci.ToString());
            Assert.Throws<Exception>(() => BigInt.Parse("abc"));
        }

        [Fact]
        public void BigIntArithmeticKeepsOperandsAndScales()
        {
            BigInt a = new BigInt(2000000);
            BigInt b = new BigInt(500);
            Assert.Equal(2000500L, (a + b).LongValue());
            Assert.Equal(2000000L, a.LongValue());
            Assert.Equal(1999500L, (a - b).LongValue());
            Assert.Equal(1000000000L, (a * b).LongValue());
            Assert.Equal(4000L, (a / b).LongValue());
            Assert.True(a > b && b < a && a != b);
            Assert.Equal(-1, new BigInt(-5).Compare(new BigInt(3)));
            Assert.Equal(121L, new BigInt(110).PercentagePow(2).LongValue());
            // division by zero leaves the value as it was
            Assert.Equal(500L, new BigInt(500).Div(0).LongValue());
            // cash is kept in place by the in-place arithmetic
            BigInt cash = new BigInt(100);
            cash.Add(50);
            cash.Sub(new BigInt(30));
            Assert.Equal(120L, cash.LongValue());
        }

        [Fact]
        public void GameRandomRepeatsForASeedAndStaysInRange()
        {
            GameRandom first = new GameRandom(42);
            GameRandom second = new GameRandom(42);
            for (int i = 0; i < 100; i++)
            {
                int value = first.Range(3, 9);
                Assert.Equal(value, second.Range(3, 9));
                Assert.InRange(value, 3, 8);
            }
            Assert.Equal(first.GetSeed(), second.GetSeed());
            Assert.Equal(7, first.Range(7, 7));
            Assert.Throws<ApplicationException>(() => first.Range(0, GameRandom.RandomMax + 1));
            Assert.Equal(1, GameRandom.DistributedProbability(2, new List<int> { 1, 3 }));
            Assert.Equal(0, GameRandom.DistributedProbability(5, new List<int> { 0, 0 }));
        }

        [Fact]
        public void SchedulerFindsTheNextListedTime()
        {
            long day = 86400;
            long nineTen = 9 * 3600 + 10 * 60;
            Assert.Equal(9 * 3600 + 30 * 60, Scheduler.GetNextScheduledEvent(nineTen, "9,18 0,30"));
            Assert.Equal(18 * 3600, Scheduler.GetNextScheduledEvent(9 * 3600 + 45 * 60, "9,18 0,30"));
            // after the last time of the day, the first time of the next day
            Assert.Equal(day + 9 * 3600, Scheduler.GetNextScheduledEvent(19 * 3600, "9,18 0,30"));
            // the earliest of several entries for the next day
            Assert.Equal(day + 6 * 3600, Scheduler.GetNextScheduledEvent(20 * 3600, "8 0;6 0"));
            // every hour at a minute
            Assert.Equal(10 * 3600 + 5 * 60, Scheduler.GetNextScheduledEvent(nineTen, "* 5"));
            Assert.Equal(nineTen + 60, Scheduler.GetNextScheduledEvent(nineTen, "* *"));
        }

        [Fact]
        public void BigIntOrdersNegativesAndZero()
        {
            // the more negative value is the smaller, whatever its exponent
            Assert.True(new BigInt(-2000000) < new BigInt(-5));
            Assert.Equal(1, new BigInt(-5).Compare(new BigInt(-2000000)));
            // a large value less itself, or times zero, is zero, below five
            BigInt big = new BigInt(2000000);
            Assert.True(big - big < new BigInt(5));
            Assert.Equal(-1, (big * new BigInt(0)).Compare(5));
        }

        [Fact]
        public void SchedulerComparesEveryEntryAndFiresAfterNow()
        {
            long day = 86400;
            long nineTen = 9 * 3600 + 10 * 60 + 30;
            // a later entry's time today comes before the first entry's
            Assert.Equal(10 * 3600, Scheduler.GetNextScheduledEvent(nineTen, "18 0;10 0"));
            Assert.Equal(9 * 3600 + 20 * 60, Scheduler.GetNextScheduledEvent(nineTen, "* 50;9 20"));
            // every minute of a listed hour: the next minute, and after its last minute the next day
            Assert.Equal(9 * 3600 + 11 * 60, Scheduler.GetNextScheduledEvent(nineTen, "9 *"));
            Assert.Equal(day + 9 * 3600, Scheduler.GetNextScheduledEvent(9 * 3600 + 59 * 60 + 30, "9 *"));
        }
    }
}
