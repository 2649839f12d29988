// Stands in for the YI SDK's SFJSONObject: a JSON object read from the SDK's callback text.
using SimpleJson;

public class SFJSONObject
{
    private readonly JsonObject m_Data;

    public SFJSONObject(string json)
    {
        m_Data = SimpleJson.SimpleJson.DeserializeObject(json) as JsonObject ?? new JsonObject();
    }

    public object get(string key)
    {
        object value;
        return m_Data.TryGetValue(key, out value) ? value : null;
    }
}
