namespace ProyectoFinalAPI.Services.Common
{
    public class DictionaryOwn
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
}
