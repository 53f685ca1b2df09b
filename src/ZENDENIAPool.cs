/*
 * Pools GameObjects made from Resources prefabs, from single sprites or as ImageGroup animations,
 * keyed by a path or name string. Three static Hashtables hold the shared state: each key's list
 * of idle instances, each pooled instance's key, and each key's template object. The Create
 * methods take an idle instance from the key's list or instantiate the template (loaded by
 * getPrefabObj or built by getPrefabObjWithImage2D) and register new instances. Recycle
 * deactivates registered instances, moves them under a hidden far-away parent and queues them for
 * reuse, while unregistered objects are destroyed. The NoCache variants never register what they
 * make, so Recycle destroys those by default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class ZENDENIAPool
{
#region 界面运行时动态创建关联管理

	/// <summary>
	/// Key to List&lt;Transform&gt; of idle instances. The list is created empty the first time an
	/// instance for that key is instantiated, and only Recycle adds to it.
	/// </summary>
	private static Hashtable _dicPrefabPath_TransformsCache = new Hashtable();
	/// <summary>
	/// Instance to the key it was created from. Recycle keeps only objects found here; all others
	/// are destroyed or left alone.
	/// </summary>
	private static Hashtable _dicGameObject_PrefabPath = new Hashtable();//对prefab对象完成的操作，预制路径


    /// <summary>
    /// Key to template: a loaded Resources prefab, a sprite-built Image object, an ImageGroup
    /// template, or an object handed to addPrefabObj.
    /// </summary>
    private static Hashtable _dicPrefabPath_PrefabObj = new Hashtable();

    /// <summary>
    /// Built lazily by getCacheParent; parent of templates and of idle pooled instances.
    /// </summary>
    private static Transform cacheParent = null;
    //创建对象实例，对象实例管理起来缓存
    public static GameObject Create(string strPrefabPath, Transform parent = null, bool active = true)
    {
        // A null key is reported through ZENDENIA.zendeniaShow(true) and yields null instead of an
        // exception.
        if (strPrefabPath == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        GameObject objClone = null;
            if (_dicPrefabPath_TransformsCache.ContainsKey(strPrefabPath))
            {
                List<Transform> listTransforms = _dicPrefabPath_TransformsCache[strPrefabPath] as List<Transform>;
                
                // Unity's == treats a destroyed object as null, so this drops list entries whose
                // objects were destroyed before one is picked.
                listTransforms.RemoveAll(delegate(Transform x) { return x == null; });//换场景时缓存节点已销毁
                if (listTransforms.Count > 0)
                {
                    // Recycle appends to the end, so index 0 is the instance that has waited
                    // longest.
                    objClone = listTransforms[0].gameObject;
                    listTransforms.RemoveAt(0);
                }
                else
                {
                    // Key known but no idle instance: instantiate the template again and register
                    // the copy so a later Recycle pools it.
                    GameObject objPrefab = getPrefabObj(strPrefabPath);
                    if (objPrefab == null)
                    {
                        return null;
                    }
                    objClone = GameObject.Instantiate(objPrefab);
                    if (objClone == null)
                    {
                        return null;
                    }
                    _dicGameObject_PrefabPath[objClone] = strPrefabPath;
                }
            }
            else
            {
                // First request for this key: after instantiating, an empty idle list is created
                // so Recycle has a list to put the instance in.
                GameObject objPrefab = getPrefabObj(strPrefabPath);
                if (objPrefab == null)
                {
                    return null;
                }
                objClone = GameObject.Instantiate(objPrefab);
                if (objClone == null)
                {
                    return null;
                }

                List<Transform> listTransforms = new List<Transform>();
                _dicPrefabPath_TransformsCache[strPrefabPath] = listTransforms;
               
                _dicGameObject_PrefabPath[objClone] = strPrefabPath;
            }
        
        if (objClone != null)
        {
            objClone.SetActive(active);
        }
        else
        {
            ZENDENIA.zendeniaShow(true);
        }
        // SetParent keeps world position, so local values are reset to sit at the new parent's
        // origin. With no parent, a reused instance stays under the cache parent far from view.
        if (parent != null)
        {
			objClone.transform.SetParent(parent);
			objClone.transform.localScale = Vector3.one;
			objClone.transform.localPosition = Vector3.zero;
            objClone.transform.localRotation = Quaternion.identity;
        }
        return objClone;
    }

    /// <summary>
    /// 创建的同时设置位置旋转
    /// </summary>
    /// <param name="strPrefabPath"></param>
    /// <param name="posLocation"></param>
    /// <param name="rotLocation"></param>
    /// <param name="parent"></param>
    /// <param name="active"></param>
    public static GameObject Create(string strPrefabPath, Vector3 posLocation, Quaternion rotLocation, Transform parent = null, bool active = true)
    {
        // Runs the pooled Create, then overwrites the local position and rotation it reset when a
        // parent was given.
        GameObject objClone = Create(strPrefabPath, parent, active);
        if (objClone != null)
        {
            objClone.transform.localPosition = posLocation;
            objClone.transform.localRotation = rotLocation;
        }
        return objClone;
    }

    /// <summary>
    /// Same loading and placement as Create, but the copy is not registered, so Recycle with its
    /// default argument destroys it instead of caching it.
    /// </summary>
    public static GameObject CreateNoCache(string strPrefabPath, Transform parent = null, bool active = true)
    {
        if (strPrefabPath == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        GameObject objClone = null;
        GameObject objPrefab = getPrefabObj(strPrefabPath);
        if (objPrefab == null)
        {
            return null;
        }
        objClone = GameObject.Instantiate(objPrefab);
        if (objClone == null)
        {
            return null;
        }
        
        if (objClone != null)
        {
            objClone.SetActive(active);
        }
        else
        {
            ZENDENIA.zendeniaShow(true);
        }
        if (parent != null)
        {
			objClone.transform.SetParent(parent);
			objClone.transform.localScale = Vector3.one;
			objClone.transform.localPosition = Vector3.zero;
            objClone.transform.localRotation = Quaternion.identity;
        }
        return objClone;
    }
    
    


    /// <summary>
    /// Like Create, but the key is a sprite path and the template is an Image object built from
    /// that sprite.
    /// </summary>
    public static GameObject CreateWithImage2D(string strImagePath, Transform parent = null, bool active = true)
    {
        if (strImagePath == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        GameObject objClone = null;
            // The template must still be alive; if it was destroyed, the else branch rebuilds it
            // and replaces the idle list with a new empty one, dropping queued instances for this
            // path.
            if (_dicPrefabPath_TransformsCache.ContainsKey(strImagePath) && (_dicPrefabPath_PrefabObj[strImagePath] as GameObject) != null)//换场景时模板已销毁则重新创建
            {
                List<Transform> listTransforms = _dicPrefabPath_TransformsCache[strImagePath] as List<Transform>;

                if (listTransforms.Count > 0)
	            {
                    objClone = listTransforms[0].gameObject;
                    listTransforms.RemoveAt(0);
	            } 
                else
	            {
                    GameObject objPrefab = getPrefabObjWithImage2D(strImagePath);
                    if (objPrefab == null)
                    {
                        return null;
                    }
                    objClone = GameObject.Instantiate(objPrefab);
                    _dicGameObject_PrefabPath[objClone] = strImagePath;
	            }
            }
            else
            {
                GameObject objPrefab = getPrefabObjWithImage2D(strImagePath);
                if (objPrefab == null)
                {
                    return null;
                }
                objClone = GameObject.Instantiate(objPrefab);
                // The template itself is moved under the cache parent, so it sits at the far-away
                // position rather than where it was made.
                objPrefab.transform.SetParent(getCacheParent());

                List<Transform> listTransforms = new List<Transform>();
                _dicPrefabPath_TransformsCache[strImagePath] = listTransforms;
                
                _dicGameObject_PrefabPath[objClone] = strImagePath;
            }


        if (parent != null)
        {
			objClone.transform.SetParent(parent);
        }
        
        if (objClone != null)
        {
            objClone.SetActive(active);

            int iSibling = objClone.transform.GetSiblingIndex();
	        objClone.transform.SetAsLastSibling();
	        objClone.transform.SetSiblingIndex(iSibling);//后面一个语句ugui有个bug排序不起作用

            // Centre anchors make the zero localPosition set below place the image at its parent's
            // centre.
            RectTransform rct = objClone.GetComponent<RectTransform>();

            if (rct != null)
            {
                rct.anchorMax = new Vector2(0.5f, 0.5f);
                rct.anchorMin = new Vector2(0.5f, 0.5f);
            }
			
			
			objClone.transform.localScale = Vector3.one;
			objClone.transform.localRotation = Quaternion.identity;
			objClone.transform.localPosition = Vector3.zero;

            Image image = objClone.GetComponent<Image>();

            if (image != null)
            {
                // Resizes the RectTransform to the sprite's pixel size, which keeps a reused
                // instance matching its sprite.
                image.SetNativeSize();
            }
        }
        else
        {
            ZENDENIA.zendeniaShow(true);
        }
        return objClone;
    }

    /// <summary>
    /// Builds a fresh Image object on every call with no template, pooling or registration. Every
    /// ".png" in the path is removed first, so "UI/icon.png" is looked up as "UI/icon".
    /// </summary>
    public static GameObject CreateWithImage2DNoCache(string strImagePath, Transform parent = null, bool active = true)
    {
        if (strImagePath == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        strImagePath = strImagePath.Replace(".png", "");
        GameObject objClone = null;
        Sprite spr = ZENDENIA.getSprite(strImagePath);

        if (spr == null)
        {
            ZENDENIA.zendeniaShow(true, "not found " + strImagePath);
            return null;
        }
        objClone = new GameObject();
        
        Image image = objClone.AddComponent<Image>();
        image.sprite = spr;
        image.SetNativeSize();




        if (parent != null)
        {
            objClone.transform.SetParent(parent);
        }

        if (objClone != null)
        {
            objClone.SetActive(active);


            // Adding Image gives the object a RectTransform, since UI Graphic components require
            // one.
            RectTransform rct = objClone.GetComponent<RectTransform>();

            if (rct != null)
            {
                rct.anchorMax = new Vector2(0.5f, 0.5f);
                rct.anchorMin = new Vector2(0.5f, 0.5f);
            }


            objClone.transform.localScale = Vector3.one;
            objClone.transform.localRotation = Quaternion.identity;
            objClone.transform.localPosition = Vector3.zero;
        }
        else
        {
            ZENDENIA.zendeniaShow(true);
        }
        return objClone;
    }
	//可监控保存，一般取引用，然后设置相关的位置后者默认位置
	private static Transform getCacheParent()
    {
        // Created on first use and again if it has been destroyed. The 100000 offset keeps cached
        // objects far from any camera view.
        if (cacheParent == null)
        {
            cacheParent = new GameObject().transform;
            cacheParent.name = "ZENDENIAPoolCache";
            cacheParent.localScale = Vector3.one;
            cacheParent.position = new Vector3(100000,100000,100000);
        }
        return cacheParent;
    }

    /// <summary>
    /// 释放，销毁或保存
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="destoryOther">如果是非创建的对象，是否销毁</param>
	public static void Recycle(GameObject obj, bool destoryOther = true)
	{
        if (obj == null)
        {
            return;
        }
        //由于在扔入缓存时，依然的可能有动画，而动画的改变会引起一些变化，所以应该立即去掉动画，否则再次使用时就会出错
        obj.transform.DOComplete();
        // Tweens are completed first so their end values are applied, then killed so nothing keeps
        // animating the object while it is cached.
        obj.transform.DOKill();
            // Only instances registered by the pooled creation paths are cached. Everything else
            // falls through to the destroy branch.
            if (_dicGameObject_PrefabPath.ContainsKey(obj))
            {
                string strPrefabPath = _dicGameObject_PrefabPath[obj] as string;

                List<Transform> listTransform = _dicPrefabPath_TransformsCache[strPrefabPath] as List<Transform>;
                if (listTransform != null)
                {
                    // Comparing instance ids keeps a twice-recycled object from being queued
                    // twice, which would let two callers receive the same object.
                    if (listTransform.Find(delegate(Transform x) { return x.GetInstanceID() == obj.transform.GetInstanceID(); }) == null)
                    {
                        listTransform.Add(obj.transform);
                    }

                    obj.gameObject.SetActive(false);
                    obj.transform.SetParent(getCacheParent());
                    return;
                }
            }
            // With destoryOther false, an unregistered object is left as it is: still active and
            // under its current parent.
            if (destoryOther)
            {
                GameObject.DestroyImmediate(obj.gameObject);
            }

        
	}
    /// <summary>
    /// Recycles every registered instance created from exactly this key, including ones already
    /// idle, which the duplicate check skips. Destroyed entries read as null and return early in
    /// Recycle.
    /// </summary>
    public static void RecycleWithCreatePath(string strPrefabPath)
    {
        foreach (DictionaryEntry kvp in _dicGameObject_PrefabPath)
        {
            if (kvp.Value.Equals(strPrefabPath))
            {
                Recycle(kvp.Key as GameObject, true);
            }
        }
    }
    /// <summary>
    /// Plain string prefix match: "Prefabs2D/UI" matches both "Prefabs2D/UI/A" and
    /// "Prefabs2D/UIX/B".
    /// </summary>
    public static void RecycleDictionary(string strPrefabDictionaryPath)
    {
        foreach (DictionaryEntry kvp in _dicGameObject_PrefabPath)
        {
            if ((kvp.Value as string).StartsWith(strPrefabDictionaryPath))
            {
                Recycle(kvp.Key as GameObject, true);
            }
        }
    }   
    /// <summary>
    /// 扔到缓存
    /// </summary>
    /// <param name="parent"></param>
    public static void RecycleChilds(GameObject parent)
    {
        if (parent == null)
        {
            return;
        }
        // GetComponentsInChildren returns the parent itself and active descendants at every depth.
        // The parent is skipped, and unregistered objects survive this pass because destoryOther
        // is false.
        Transform[] trs = parent.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trs.Length; i++)
        {
            if (!parent.Equals(trs[i].gameObject))
            {
                Recycle(trs[i].gameObject, false);
            }
            
        }
       
        
        // Second pass over the remaining direct children, walking backwards because recycling or
        // destroying one shifts the child indices. Any unregistered child still here is destroyed.
        for (int i = parent.transform.childCount - 1; i >= 0; --i)
        {
            Recycle(parent.transform.GetChild(i).gameObject);
        }
     
    }


    /// <summary>
    /// 删除UI渲染类型子对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    public static void RecycleChildsByType<T>(GameObject parent)
    {
        // Only components that are MonoBehaviours are acted on, and objects without a pool
        // registration are destroyed rather than kept.
        T[] comps = parent.transform.GetComponentsInChildren<T>();
        foreach (T comp in comps)
        {
			
            MonoBehaviour mono = comp as MonoBehaviour;
            if(mono != null && !parent.Equals(mono.gameObject))
			{
                Recycle(mono.gameObject, true);
			}
           


        }
    }
	
	//方便直接设置资源对象
    public static GameObject getPrefabObj(string strPrefabPath, bool createIfNotHave = true)
    {
        GameObject objPrefab = null;
            // Loads from Resources once per path and reuses the cached template afterwards. A
            // failed load is not cached, so it is tried again on the next call. With
            // createIfNotHave false, an uncached path returns null without loading.
            if (_dicPrefabPath_PrefabObj.ContainsKey(strPrefabPath) == false)
            {
                if (createIfNotHave)
                {
                    objPrefab = Resources.Load<GameObject>(strPrefabPath);

                    

                    if (objPrefab == null)
                    {
                        ZENDENIA.zendeniaShow(true, "not found " + strPrefabPath);
                        return null;
                    }
                    _dicPrefabPath_PrefabObj[strPrefabPath] = objPrefab;
                }
            }
            else
            {
                objPrefab = _dicPrefabPath_PrefabObj[strPrefabPath] as GameObject;
            }
        
        return objPrefab;
    }
    private static GameObject getPrefabObjWithImage2D(string strImagePath)
    {
        GameObject objPrefab = null;
            // A Hashtable returns null for a missing key, so this single test covers both a key
            // never seen and a template that was destroyed.
            if ((_dicPrefabPath_PrefabObj[strImagePath] as GameObject) == null)
            {
                Sprite spr = ZENDENIA.getSprite(strImagePath);
                if (spr == null)
                {
                    ZENDENIA.zendeniaShow(true, "not found " + strImagePath);
                    return null;
                }
                objPrefab = new GameObject();
                
                Image image = objPrefab.AddComponent<Image>();
                image.sprite = spr;
                image.SetNativeSize();
                
                _dicPrefabPath_PrefabObj[strImagePath] = objPrefab;
            }
            else
            {

                objPrefab = _dicPrefabPath_PrefabObj[strImagePath] as GameObject;
            }
        
        return objPrefab;
    }

	

    /// <summary>
    /// Pools animated image objects by strName. While the template is alive, later calls with the
    /// same name reuse it and ignore strPathSpritesDictionary, time and repeatCount.
    /// </summary>
    public static ImageGroup createImageGroup(string strName, string strPathSpritesDictionary, Transform parent, float time, int repeatCount = 1)
    {

        if (strName == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        GameObject objClone = null;
            if (_dicPrefabPath_TransformsCache.ContainsKey(strName) && (_dicPrefabPath_PrefabObj[strName] as GameObject) != null)//换场景时模板已销毁则重新创建
            {
                List<Transform> listTransforms = _dicPrefabPath_TransformsCache[strName] as List<Transform>;

                if (listTransforms.Count > 0)
                {
                    objClone = listTransforms[0].gameObject;
                    listTransforms.RemoveAt(0);
                }
                else
                {
                    if (!_dicPrefabPath_PrefabObj.ContainsKey(strName))
                    {
                        ZENDENIA.zendeniaShow(true);
                        return null;
                    }
                    GameObject objPrefab = _dicPrefabPath_PrefabObj[strName] as GameObject;
                    if (objPrefab == null)
                    {
                        return null;
                    }
                    objClone = GameObject.Instantiate(objPrefab);
                    _dicGameObject_PrefabPath[objClone] = strName;
                }
            }
            else
            {
                GameObject objGameObject = new GameObject();
                
                ImageGroup imgGroup = objGameObject.AddComponent<ImageGroup>();
                // Every sprite under the Resources folder is loaded. An empty result discards the
                // new object and returns null, so index 0 below is always filled for a freshly
                // built template.
                imgGroup.mySprites = Resources.LoadAll<Sprite>(strPathSpritesDictionary);
                if(imgGroup.mySprites == null || imgGroup.mySprites.Length == 0)
                {
                    ZENDENIA.zendeniaShow(true);
                    GameObject.Destroy(objGameObject);
                    return null;
                }
                // A count of zero or less is turned into 1000000 repeats, for example repeatCount
                // 0 gives iRepeatCountTotal 1000000.
                if(repeatCount <= 0)
                {
                    repeatCount = 1000000;
                }
                imgGroup.iRepeatCountTotal = repeatCount;
                imgGroup.timeAll = time;
                imgGroup._image = objGameObject.AddComponent<Image>();
                _dicPrefabPath_PrefabObj[strName] = objGameObject;
                objGameObject.name = strName;
                objClone = GameObject.Instantiate(objGameObject);
                // The template stays under the cache parent while the first copy is returned to
                // the caller.
                objGameObject.transform.SetParent(getCacheParent());

                List<Transform> listTransforms = new List<Transform>();
                _dicPrefabPath_TransformsCache[strName] = listTransforms;

                _dicGameObject_PrefabPath[objClone] = strName;
            }
        


        if (parent != null)
        {
            objClone.transform.SetParent(parent);
            objClone.transform.localScale = Vector3.one;
            objClone.transform.localPosition = Vector3.zero;
            objClone.transform.localRotation = Quaternion.identity;
        }
        ImageGroup imageGroup = null;
        if (objClone != null)
        {
            objClone.SetActive(true);
            imageGroup = objClone.GetComponent<ImageGroup>();
        }
        else
        {
            ZENDENIA.zendeniaShow(true);
        }
        if(imageGroup == null)
        {
            ZENDENIA.zendeniaShow(true);
            return null;
        }
        else
        {
            // Each returned instance, new or reused, is restarted in PLAYING state with its first
            // sprite at native size.
            imageGroup.state = ImageGroup.STATE.PLAYING;
        }

        imageGroup._image.sprite = imageGroup.mySprites[0];
        imageGroup._image.SetNativeSize();
        return imageGroup;
    }
	
	
	
	
	//预制对象，补充到对象对象管理中，方便下次取到
    public static void addPrefabObj(string strPrefabName, GameObject objPrefab)
    {

        if(strPrefabName == null || objPrefab == null)
        {
            ZENDENIA.zendeniaShow(true);
            return;
        }
        // The first object registered under a name wins, and later calls with the same name are
        // ignored. With no idle list for the name, Create reaches getPrefabObj, finds this
        // template and instantiates it, so objects made outside Resources can be pooled.
        if (!_dicPrefabPath_PrefabObj.Contains(strPrefabName))
        {
            objPrefab.SetActive(false);
            objPrefab.transform.SetParent(getCacheParent());
            _dicPrefabPath_PrefabObj[strPrefabName] = objPrefab;
        }
     }
    /// <summary>
    /// Checks templates only, not whether idle instances exist.
    /// </summary>
    public static bool contain(string strPrefabName)
    {
        return _dicPrefabPath_PrefabObj.Contains(strPrefabName);
    }

    /// <summary>
    /// Creates a pooled instance and returns its T component. If the component is missing, it adds
    /// the script named by strScript or, when that is empty, by the last path segment through
    /// PPPUIBase.addScript, cast with as T. For example, "Prefabs2D/SingleBtnDialog" adds
    /// "SingleBtnDialog".
    /// </summary>
    public static T CreateWithScript<T>(string strPrefabPath, Transform parent = null, bool active = true, string strScript = "") where T : PPPUIBase
    {
        GameObject temp = Create(strPrefabPath, parent, active);
        if (temp == null)
        {
            return null;
        }
        else
        {
            T tTemp = temp.GetComponent<T>();
            
            if (tTemp == null)
            {
                if (strScript.Length == 0)
                {
                    if (strPrefabPath.Length == 0)
                    {
                        ZENDENIA.zendeniaShow(true);
                        return null;
                    }
                    string[] strNames = strPrefabPath.Split('/');
                    if (strNames.Length == 0)
                    {
                        ZENDENIA.zendeniaShow(true);
                        return null;
                    }
                    strScript = strNames[strNames.Length - 1];
                    // A path ending in '/' leaves an empty last segment, which is reported and
                    // yields null.
                    if (strScript.Length == 0)
                    {
                        ZENDENIA.zendeniaShow(true);
                        return null;
                    }
                }
                tTemp = PPPUIBase.addScript(temp, strScript) as T;
              
            }
            return tTemp;
        }

    }



#endregion

}
