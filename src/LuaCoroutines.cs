using UnityEngine;
using LuaInterface;
using System.Text;

// Starts a lua coroutine that prints out fibonacci numbers every second
public class LuaCoroutines : MonoBehaviour
{
	LuaThread co; // This holds our coroutine
	/// <summary>
	/// myFunc prints fib(0) through fib(10), that is 0, 1, 1, 2 up to 55, waiting one second after
	/// each.
	/// </summary>
	string script =
		@"
            luanet.load_assembly('UnityEngine')
            local Time = luanet.import_type('UnityEngine.Time')

            -- This yields every frame that the global game time is still less than the desired timestamp
            function waitSeconds(t)
                local timeStamp = Time.time + t
                while Time.time < timeStamp do
                    coroutine.yield()
                end
            end

            function fib(n)
                local a, b = 0, 1
                while n > 0 do
                    a, b = b, a + b
                    n = n - 1
                end

                return a
            end

            function myFunc()
                print('Coroutine started')
                local i = 0
                for i = 0, 10, 1 do
                    print(fib(i))
                    waitSeconds(1)
                end
                print('Coroutine ended')
            end
        ";

	void Start()
	{
		LuaState lua = new LuaState();
		lua.DoString(Encoding.ASCII.GetBytes(script));

		LuaFunction func = lua.GetFunction("myFunc");
		
		co = new LuaThread(lua, func);

		co.Start();
	}

	/// <summary>
	/// Resumed once per frame; waitSeconds keeps yielding until its timestamp passes.
	/// </summary>
	void Update()
	{
		// co is cleared once the coroutine has exited, so later frames skip it.
		if (co == null)
		{
			return;
		}

		if (!co.IsDead())
		{
			co.Resume();
		}
		else // Once the coroutine is dead you should stop trying to resume it.
		{
			print("Coroutine has exited.");
			co = null; // Do this to make sure we don't call redundant functions
		}
	}
}
