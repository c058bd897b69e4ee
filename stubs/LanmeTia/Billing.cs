// Stand-in for the LanmeTia SDK's billing: it keeps its catalog, answers unpaid and buys nothing.
using System.Collections.Generic;
using UnityEngine;

namespace LanmeTia.Billing;

public enum BillingType { CONSUMABLE, PERSISTENT }

public class Catalog {
    public List<Item> Items = new List<Item>();

    public class Item {
        public string ProductId;
        public BillingType Type;

        public Item( string productId, BillingType type ) { ProductId = productId; Type = type; }
    }
}

public class LanmeTiaBilling : MonoBehaviour {
    static LanmeTiaBilling instance;
    public Catalog catalog;

    public static LanmeTiaBilling Instance { get { return instance ??= new GameObject( "LanmeTiaBilling" ).AddComponent<LanmeTiaBilling>(); } }

    public void Init( Catalog catalog ) { this.catalog = catalog; }
}
