/*
 * Three wrappers, each binding one PlayerPrefs key to a typed value with a default. Each wrapper
 * reads its key on first access and caches the result. A write updates both the cache and
 * PlayerPrefs unless it equals the cached value. Booleans are stored as the integers 1 and 0.
 */
using UnityEngine;

namespace Quanta.Client.Mono
{
    /// <summary>
    /// A boolean value saved in <see cref="PlayerPrefs"/>.
    /// </summary>
    public sealed class BoolPref
    {
        private readonly string _name;
        private readonly bool _defaultValue;

        private bool? _value;

        public BoolPref(string name, bool defaultValue)
        {
            _name = name;
            _defaultValue = defaultValue;
        }

        public bool Value
        {
            get
            {
                // Loaded once; after that PlayerPrefs is not read again, so changes made to the
                // key elsewhere go unseen.
                if (_value == null)
                {
                    // Any stored integer other than 1 reads as false; for example, 2 gives false.
                    _value = PlayerPrefs.GetInt(_name, _defaultValue ? 1 : 0) == 1;
                }
                return _value.Value;
            }
            set
            {
                // Before the first read, _value is null, so the comparison fails and the value is
                // written even if it matches what is stored.
                if (value == _value)
                {
                    return;
                }

                _value = value;
                PlayerPrefs.SetInt(_name, value ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// An integer value saved in <see cref="PlayerPrefs"/>.
    /// </summary>
    public sealed class IntPref
    {
        private readonly string _name;
        private readonly int _defaultValue;

        private int? _value;

        public IntPref(string name, int defaultValue)
        {
            _name = name;
            _defaultValue = defaultValue;
        }

        public int Value
        {
            get
            {
                if (_value == null)
                {
                    _value = PlayerPrefs.GetInt(_name, _defaultValue);
                }
                return _value.Value;
            }
            set
            {
                // As with BoolPref, a write before any read always reaches PlayerPrefs.
                if (value == _value)
                {
                    return;
                }

                _value = value;
                PlayerPrefs.SetInt(_name, value);
            }
        }
    }

    /// <summary>
    /// A string value saved in <see cref="PlayerPrefs"/>.
    /// </summary>
    public sealed class StringPref
    {
        private readonly string _name;
        private readonly string _defaultValue;
        private string _value;

        public StringPref(string name, string defaultValue)
        {
            _name = name;
            _defaultValue = defaultValue;
        }

        public string Value
        {
            get
            {
                // Null also marks "not loaded", so if the read yields null, it is read again on
                // the next access.
                if (_value == null)
                {
                    _value = PlayerPrefs.GetString(_name, _defaultValue);
                }
                return _value;
            }
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                PlayerPrefs.SetString(_name, value);
            }
        }
    }
}
