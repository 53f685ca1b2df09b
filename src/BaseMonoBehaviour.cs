/*
 * Base component that caches transform, gameObject and tag on first access, behind properties that
 * hide the inherited ones.
 */
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour
{
    Transform _transform;
    GameObject _gameObject;
    string _tag;


    #region 重写transform 替换 unitys自带的属性性能会有提高
    public new Transform transform
    {
        get
        {
            if (_transform == null)
            {
                _transform = base.transform;
            }
            return _transform;
        }
    }

    public new GameObject gameObject
    {
        get
        {
            if (_gameObject == null)
                _gameObject = base.gameObject;
            return _gameObject;
        }
    }


    public string strTag
    {
        get
        {
            // The tag is read only once, so a later tag change is not reflected in strTag.
            if (_tag == null)
            {
                _tag = this.tag;
            }
            return _tag;
        }
    }

    
    #endregion

}
