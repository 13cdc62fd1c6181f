using System.Text;

namespace Selrolor.Social.Clans
{
    public static class RandomStrings
    {
        private const string LETTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string DIGITS = "0123456789";
        private static readonly string[] SYLLABLES = { "ka", "lo", "ri", "ven", "to", "mar", "sel", "dra", "pu", "nel" };

        public static string RandomText(int _length, bool _withSpaces)
        {
            string characters = LETTERS + LETTERS.ToLower() + DIGITS + (_withSpaces ? " " : string.Empty);
            StringBuilder text = new StringBuilder(_length);
            for (int i = 0; i < _length; i++)
            {
                text.Append(characters[UnityEngine.Random.Range(0, characters.Length)]);
            }
            return text.ToString();
        }

        public static string RandomName()
        {
            StringBuilder name = new StringBuilder();
            int syllables = UnityEngine.Random.Range(2, 4);
            for (int i = 0; i < syllables; i++)
            {
                name.Append(SYLLABLES[UnityEngine.Random.Range(0, SYLLABLES.Length)]);
            }
            name[0] = char.ToUpper(name[0]);
            return name.ToString();
        }
    }
}
