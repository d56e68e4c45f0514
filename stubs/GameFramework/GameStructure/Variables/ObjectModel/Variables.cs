// Replacement for the Game Framework asset: Variables, written from its callers in this repository.
namespace GameFramework.GameStructure.Variables.ObjectModel
{
    using System;
    using UnityEngine;

    /// <summary>Tagged variables of a context.</summary>
    [Serializable]
    public class Variables
    {
        [SerializeField]
        private BoolVariable[] _boolVariables = new BoolVariable[0];

        [SerializeField]
        private Vector3Variable[] _vector3Variables = new Vector3Variable[0];

        public BoolVariable[] BoolVariables
        {
            get { return _boolVariables; }
            set { _boolVariables = value; }
        }

        public Vector3Variable[] Vector3Variables
        {
            get { return _vector3Variables; }
            set { _vector3Variables = value; }
        }

        /// <summary>The variable with the tag, or null.</summary>
        public BoolVariable GetBool(string tag)
        {
            return Array.Find(_boolVariables, v => v.Tag == tag);
        }

        /// <summary>The variable with the tag, or null.</summary>
        public Vector3Variable GetVector3(string tag)
        {
            return Array.Find(_vector3Variables, v => v.Tag == tag);
        }
    }

    /// <summary>A tagged variable; its value starts as the default.</summary>
    [Serializable]
    public class Variable<T>
    {
        [SerializeField]
        private string _tag;

        [SerializeField]
        private T _defaultValue;

        private bool isSet;
        private T value;

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public T DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public T Value
        {
            get { return isSet ? value : _defaultValue; }
            set
            {
                this.value = value;
                isSet = true;
            }
        }
    }

    [Serializable]
    public class BoolVariable : Variable<bool>
    {
    }

    [Serializable]
    public class Vector3Variable : Variable<Vector3>
    {
    }
}
