/*
 * Checks two orderings in the game's core code. SortList must keep items in comparer order, with
 * equal items staying in the order they were added. UserCards must sort its user card ids by each
 * sort type. The card test first stores a card table through DataBaseStorage, then builds
 * UserCards from JSON, and compares the id order that Walk reads for every UI sort choice against
 * a fixed expectation.
 */
using System.Collections.Generic;
using LitJson;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Compares only the first element, so the second element can carry the add position and show
    /// how ties come out.
    /// </summary>
    private class ByValue : IComparer<int[]>
    {
        public int Compare(int[] x, int[] y) { return x[0] - y[0]; }
    }

    [Fact]
    public void SortListKeepsComparerOrderAndAddOrderOfEquals()
    {
        var list = new SortList<int[]>(new ByValue());
        list.Add(new[] { 3, 0 });
        list.Add(new[] { 1, 1 });
        list.Add(new[] { 3, 2 });
        list.Add(new[] { 2, 3 });
        list.Add(new[] { 1, 4 });
        var got = new List<string>();
        foreach (int[] v in list) got.Add(v[0] + ":" + v[1]);
        // The two 1s come out as added (1:1 before 1:4), and so do the two 3s (3:0 before 3:2), so
        // equal items keep their add order.
        Assert.Equal(new[] { "1:1", "1:4", "2:3", "3:0", "3:2" }, got);
    }

    // The card lists read the sorted ids forwards for a "Down" choice and backwards otherwise.
    private static string Walk(UserCards cards, Common.UICardSortType t)
    {
        // An Up choice and its Down choice map to the same CardSortType key; only the reading
        // direction differs.
        CardSortType key;
        switch (t)
        {
            case Common.UICardSortType.OrderByAttackUp: case Common.UICardSortType.OrderByAttackDown: key = CardSortType.OrderByAttack; break;
            case Common.UICardSortType.OrderByHpUp: case Common.UICardSortType.OrderByHpDown: key = CardSortType.OrderByHp; break;
            case Common.UICardSortType.OrderByCostUp: case Common.UICardSortType.OrderByCostDown: key = CardSortType.OrderByCost; break;
            case Common.UICardSortType.OrderByLevelUp: case Common.UICardSortType.OrderByLevelDown: key = CardSortType.OrderByLevel; break;
            // OrderByGetTime lands here too, and since its name does not end in "Down" it is read
            // backwards.
            default: key = CardSortType.OrderByGetTime; break;
        }
        cards.SetCardsSortType(key);
        string[] ids = cards.GetUserCardIDs();
        bool forward = t.ToString().EndsWith("Down");
        var order = new List<string>();
        // For example, with sorted ids a,b,c a Down choice gives a,b,c and an Up choice gives
        // c,b,a.
        for (int i = 0; i < ids.Length; i++) order.Add(ids[forward ? i : ids.Length - 1 - i]);
        return string.Join(",", order);
    }

    [Fact]
    public void UserCardsSortByEachCardSortType()
    {
        // The card table goes into a scratch PlayerPrefs file, not the player's own.
        System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "core-tests-prefs.json"));
        // card 1: atk 100, hp 300, cost 5; card 2: atk 200, hp 100, cost 10; card 3: atk 300, hp 200, cost 1
        DataBaseStorage.SetString("AllCards",
            "[{\"CardId\":\"1\",\"CardName\":\"A\",\"Race\":\"1\",\"Color\":\"1\",\"Cost\":\"5\",\"EvoCost\":\"5\",\"Wait\":\"1\",\"AttackArray\":[100,110],\"HpArray\":[300,310],\"ExpArray\":[0,10]}," +
            "{\"CardId\":\"2\",\"CardName\":\"B\",\"Race\":\"2\",\"Color\":\"2\",\"Cost\":\"10\",\"EvoCost\":\"10\",\"Wait\":\"1\",\"AttackArray\":[200,210],\"HpArray\":[100,110],\"ExpArray\":[0,10]}," +
            "{\"CardId\":\"3\",\"CardName\":\"C\",\"Race\":\"3\",\"Color\":\"3\",\"Cost\":\"1\",\"EvoCost\":\"1\",\"Wait\":\"1\",\"AttackArray\":[300,310],\"HpArray\":[200,210],\"ExpArray\":[0,10]}]");
        // Checks that card 3 can be looked up in the card database before any user card refers to
        // it.
        Assert.NotNull(Singleton<CardDataBase>.Instance.GetCardForID("3"));
        // user cards u1..u3 hold cards 1..3 at levels 1, 0, 0; received in the order u2, u3, u1
        var cards = new UserCards(JsonMapper.ToObject(
            "{\"Cards\":[{\"UserCardId\":\"u2\",\"CardId\":\"2\",\"Level\":0,\"Exp\":0}," +
            "{\"UserCardId\":\"u3\",\"CardId\":\"3\",\"Level\":0,\"Exp\":0}," +
            "{\"UserCardId\":\"u1\",\"CardId\":\"1\",\"Level\":1,\"Exp\":10}]}"));

        // Worked example: for attack the sorted ids are u1,u2,u3 (card attacks 100, 200, 300);
        // AttackDown reads them as they are and AttackUp reverses them. For OrderByGetTime the
        // expected u1,u3,u2 is the received order u2,u3,u1 read backwards.
        var expected = new Dictionary<Common.UICardSortType, string>
        {
            { Common.UICardSortType.OrderByGetTime, "u1,u3,u2" },
            { Common.UICardSortType.OrderByAttackUp, "u3,u2,u1" },
            { Common.UICardSortType.OrderByAttackDown, "u1,u2,u3" },
            { Common.UICardSortType.OrderByHpUp, "u1,u3,u2" },
            { Common.UICardSortType.OrderByHpDown, "u2,u3,u1" },
            { Common.UICardSortType.OrderByCostUp, "u2,u1,u3" },
            { Common.UICardSortType.OrderByCostDown, "u3,u1,u2" },
            { Common.UICardSortType.OrderByLevelUp, "u1,u3,u2" },
            { Common.UICardSortType.OrderByLevelDown, "u2,u3,u1" },
        };
        foreach (var kv in expected)
        {
            // Walk runs a second time only to put the actual order into the failure message.
            Assert.True(kv.Value == Walk(cards, kv.Key), kv.Key + ": " + Walk(cards, kv.Key));
        }
        Assert.Equal(3, cards.MaxStar);
    }
}
