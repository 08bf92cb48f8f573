/*
 * Keeps inactive GameObjects in per-name stacks under a scene object named "ObjectPool" so they
 * can be reused instead of re-instantiated. GetInstance lazily creates the single pool.
 * InitGameObject pre-fills a stack, GetGameObject pops and activates or instantiates from a
 * Resources path, and Store deactivates and pushes back. DestroyAll destroys only what is
 * currently stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ixteria
{
    public class ObjectPool
    {
        //因为对象池里的对象数量由实际游戏情况决定，所以将数组换成字典
        //key存放对象的名字，value用来存放池对象

        //使用栈来存储池对象，能够使分配问题保持一致

        static private ObjectPool instance;
        Transform pool_parent;
        /// <summary>
        /// Keys are the names callers pass; stacks are LIFO, so the most recently stored object is
        /// reused first.
        /// </summary>
        Dictionary<string, Stack<GameObject>> pool;

        /// <summary>
        /// Throws if no GameObject named "ObjectPool" exists, since Find then returns null.
        /// </summary>
        public ObjectPool()
        {
            pool_parent = GameObject.Find("ObjectPool").transform;
            pool = new Dictionary<string, Stack<GameObject>>();
        }

        public static ObjectPool GetInstance()
        {
            if (instance == null)
            {
                instance = new ObjectPool();
            }
            return instance;
        }

        //初始化对象池
        public void InitGameObject(string name, string path, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Loads and instantiates count separate clones; a count of zero or less adds
                // nothing and creates no stack.
                GameObject obj = Object.Instantiate(Resources.Load(path)) as GameObject;
                //将克隆的对象设置为ObjectPool的子对象
                obj.transform.SetParent(pool_parent);

                //设置对象的名称,创建结束后失活
                obj.name = name;
                obj.SetActive(false);

                if (!pool.ContainsKey(name))
                {
                    pool[name] = new Stack<GameObject>();
                    //将克隆的对象存进池子里
                }
                pool[name].Push(obj);
            }
        }

        //从对象池里返回一个对象
        public GameObject GetGameObject(string name, string path)
        {
            //池子里存在对象
            if (pool.ContainsKey(name) && pool[name].Count > 0)
            {
                //原来池子里的对象pop（弹出）
                GameObject temp = pool[name].Pop();
                //将池子中的对象设为可用
                temp.SetActive(true);
                // Reapplies the name in case the object was renamed while in use.
                temp.name = name;
                return temp;
            }
            //池子里不存在对象，动态的创建一个对象返回给玩家
            else if (path != null && path != string.Empty)
            {
                // Objects created here are not tracked until passed to Store.
                GameObject newobj = Object.Instantiate(Resources.Load(path)) as GameObject;
                newobj.transform.SetParent(pool_parent);
                newobj.name = name;
                newobj.SetActive(true);
                return newobj;
            }
            // Reached when the stack is empty or missing and no path is given.
            return null;
        }

        //将对象存回对象池
        public void Store(GameObject obj, string name)
        {
            if (!pool.ContainsKey(name))
            {
                pool[name] = new Stack<GameObject>();
            }
            //将usage的对象保存回池子里
            pool[name].Push(obj);
            //成为ObjectPool的子标签
            obj.transform.SetParent(pool_parent);
            //将对象设为不可使用
            obj.SetActive(false);
            // The object is filed under the given name even if it came from a different one.
            obj.name = name;
        }


        /// <summary>
        /// Objects handed out and not stored back are not destroyed here.
        /// </summary>
        public void DestroyAll()
        {
            foreach (KeyValuePair<string, Stack<GameObject>> pair in pool)
            {
                Stack<GameObject> stacks = pair.Value;
                while (stacks.Count > 0)
                {
                    // Unity defers the actual destruction to the end of the frame.
                    Object.Destroy(stacks.Pop());
                }
            }
            pool.Clear();
        }
    }
}
