// Замена (stand-in) типов клиентской библиотеки OPC DA (OpcNetApi: Opc.URL, Opc.ResultID,
// Opc.Da.Item/ItemValue/ItemValueResult/IdentifiedResult/BrowseElement).
// Только те члены, которые вызывает поставщик данных тренажёра.
using System;

namespace Opc
{
    /// <summary>
    /// Адрес OPC-сервера вида opcda://узел/ИмяСервера.
    /// </summary>
    public class URL
    {
        public string HostName { get; }
        public string Path { get; }

        public URL(string url)
        {
            var uri = new Uri(url);
            HostName = uri.Host;
            Path = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
        }
    }

    /// <summary>
    /// Код результата операции OPC.
    /// </summary>
    public readonly struct ResultID
    {
        public static readonly ResultID S_OK = new ResultID("S_OK");
        public static readonly ResultID E_UNKNOWN_ITEM_NAME = new ResultID("E_UNKNOWN_ITEM_NAME");

        public string Name { get; }

        private ResultID(string name)
        {
            Name = name;
        }

        public bool Succeeded() => Name == S_OK.Name;
    }

}

namespace Opc.Da
{
    /// <summary>
    /// Переменная (элемент) OPC-сервера.
    /// </summary>
    public class Item
    {
        public string ItemName { get; set; }
    }

    /// <summary>
    /// Значение элемента для записи.
    /// </summary>
    public class ItemValue : Item
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// Результат чтения элемента.
    /// </summary>
    public class ItemValueResult : ItemValue
    {
        public ResultID ResultID { get; set; }
    }

    /// <summary>
    /// Результат записи элемента.
    /// </summary>
    public class IdentifiedResult : Item
    {
        public ResultID ResultID { get; set; }
    }

    /// <summary>
    /// Элемент адресного пространства сервера при просмотре.
    /// </summary>
    public class BrowseElement
    {
        public string ItemName { get; set; }
    }
}
