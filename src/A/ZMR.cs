using System.Collections.Generic;
namespace A {
    public interface ZMR {
        string I(object value);
        IDictionary<string, object> Z(string json);
    }
}
