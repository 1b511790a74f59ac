/*
 * Page with no logic of its own beyond reporting P002 as its page number; each lifecycle override
 * only calls the base.
 */
using UnityEngine;

public class P002Scene : PBase
{
	protected override void SuperAwake()
	{
		base.SuperAwake();
	}

	protected override void SuperStart()
	{
		base.SuperStart();
	}

	protected override void OnFinishLoading()
	{
		base.OnFinishLoading();
	}

	protected override void SuperDestroy()
	{
		base.SuperDestroy();
	}

	protected override PageNumber GetPageNum()
	{
		return PageNumber.P002;
	}
}
