// Server stand-in, shops and the bag: stamina and tools bought with gold, the gold shop and VIP cards
// (pay/payPara only answers a pay parameter string: no money moves; pay/successPay adds the gold the
// client reports after its payment), the bag's items and their use.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    // product_id, count, total_price (gold), discount (in tenths, 0 for none)
    public static readonly int[][] StrengthShop = { new[] { 1, 1, 20, 0 }, new[] { 2, 5, 90, 9 }, new[] { 3, 10, 160, 8 },
        new[] { 4, 20, 280, 7 }, new[] { 5, 50, 600, 6 }, new[] { 6, 100, 1000, 5 } };
    // product_id, gold, total_price (yuan); the last three rows are the VIP cards.
    static readonly int[][] GoldShop = { new[] { 7, 20, 1 }, new[] { 8, 130, 6 }, new[] { 9, 270, 12 }, new[] { 10, 620, 25 },
        new[] { 11, 1500, 50 }, new[] { 12, 4160, 108 }, new[] { 26, 560, 28 }, new[] { 27, 1380, 68 }, new[] { 28, 3960, 198 } };
    static readonly Dictionary<long, int> ToolPrices = new Dictionary<long, int> { { 13, 50 }, { 14, 100 }, { 15, 200 }, { 16, 100 }, { 17, 200 }, { 18, 500 } };

    void AddShopApi()
    {
        Route("product/getstrength", r => Ok(new { shop = StrengthShop.Select(s => new { product_id = s[0], count = s[1], total_price = s[2], discount = s[3] }) }));
        Route("product/getGoldShop", r => Ok(new { first_pay = r.Me.Paid ? 1 : 0, cardId = r.Me.VipCard,
            shop = GoldShop.Select(s => new { product_id = s[0], count = s[1], total_price = s[2] }) }));
        Route("product/buystrength", BuyStrength);
        Route("product/buyTools", BuyTools);
        Route("pay/payPara", PayPara);
        Route("pay/successPay", SuccessPay);
        Route("user/package/home", r => Ok(new { packageList = PackageList(r.Me) }));
        Route("user/package/haveProduct", r => Ok(new { packageList = PackageList(r.Me) }));
        Route("user/package/useProduct", UseProduct);
    }

    static int ItemType(long id) { return id >= 13 && id <= 15 ? 3 : id >= 16 && id <= 18 ? 5 : id >= 19 && id <= 21 ? 0 : 4; }

    // An EXP or radar card in use marks every card of its kind used (status 1); times: the matches it has left.
    static int ItemStatus(Player p, long id)
    {
        int type = ItemType(id);
        return type == 3 && p.ActiveExpCard != 0 || type == 5 && p.ActiveRadarCard != 0 ? 1 : 0;
    }

    static int ItemTimes(Player p, long id) { return id == p.ActiveExpCard ? p.ExpCardTimes : id == p.ActiveRadarCard ? p.RadarCardTimes : 0; }

    JObject ItemJson(Player p, long id)
    {
        int count;
        p.Items.TryGetValue(id, out count);
        return new JObject { { "product_id", id }, { "product_name", State.ItemNames[id] }, { "image", "" }, { "count", count },
            { "product_type", ItemType(id) }, { "status", ItemStatus(p, id) }, { "times", ItemTimes(p, id) } };
    }

    JArray PackageList(Player p)
    {
        return new JArray(State.ItemNames.Keys.Where(id => p.Items.ContainsKey(id) && p.Items[id] > 0 || ItemTimes(p, id) > 0).Select(id => ItemJson(p, id)));
    }

    void AddItem(Player p, long id, int count)
    {
        p.Items[id] = (p.Items.ContainsKey(id) ? p.Items[id] : 0) + count;
    }

    JObject BuyStrength(Req r)
    {
        var row = StrengthShop.FirstOrDefault(s => s[0] == r.Int("product_id"));
        if (row == null)
            return Err(1, "没有这个商品");
        if (r.Me.Money < row[2])
            return Err(1, "金币不足");
        r.Me.Money -= row[2];
        r.Me.Physical += row[1];
        return Ok(new { money = r.Me.Money, physical = r.Me.Physical });
    }

    JObject BuyTools(Req r)
    {
        long id = r.Long("product_id");
        if (!ToolPrices.ContainsKey(id))
            return Err(1, "没有这个商品");
        if (r.Me.Money < ToolPrices[id])
            return Err(1, "金币不足");
        r.Me.Money -= ToolPrices[id];
        AddItem(r.Me, id, 1);
        return Ok(new { money = r.Me.Money, status = ItemStatus(r.Me, id), times = ItemTimes(r.Me, id) });
    }

    JObject PayPara(Req r)
    {
        var row = GoldShop.FirstOrDefault(s => s[0] == r.Int("product_id"));
        if (row == null)
            return Err(1, "没有这个商品");
        return Ok(new { payPara = "order=" + State.NewId() + "&product_id=" + row[0] + "&price=" + row[2] + "&payType=" + r.Int("payType") + "&user_id=" + r.Me.Id });
    }

    // The first gold bought (not a VIP card) counts twice, as the shop shows.
    JObject SuccessPay(Req r)
    {
        long gold = r.Long("goldCount");
        int id = r.Int("product_id");
        if (id >= 26 && id <= 28)
            r.Me.VipCard = id;
        else if (!r.Me.Paid)
        {
            gold *= 2;
            r.Me.Paid = true;
        }
        r.Me.Money += gold;
        return Ok(new { money = r.Me.Money });
    }

    // count: how many are spent at once (in-game cards cost more each time they are used in a match).
    JObject UseProduct(Req r)
    {
        var p = r.Me;
        long id = r.Long("product_id");
        int count = r.Int("count"), have;
        p.Items.TryGetValue(id, out have);
        int type = ItemType(id);
        if (!State.ItemNames.ContainsKey(id) || count < 1 || have < count || (type == 3 || type == 5) && ItemStatus(p, id) == 1)
            return Err(1, "道具不足");
        p.Items[id] = have - count;
        if (type == 3) { p.ActiveExpCard = id; p.ExpCardTimes = 5; }
        if (type == 5) { p.ActiveRadarCard = id; p.RadarCardTimes = 5; }
        if (type == 0) p.Physical += count * new[] { 2, 5, 10 }[id - 19];
        return Ok(new { count = p.Items[id], status = ItemStatus(p, id), times = ItemTimes(p, id), physical = p.Physical });
    }
}
