// Stand-in for the LanmeTia SDK's answer types: the novel's server's answers, field by field.
namespace LanmeTia.Json;

public class DataResult {
    public string result;
}

public class DataRegister {
    public bool update, first;
}

public class DataPurchaseList {
    public PurchaseItem[] items;
}

public class PurchaseItem {
    public string product_id, item_type, body;
}
