namespace AppEtbj.业务逻辑.业务逻辑.jbzl
{
}

namespace AppEtbj.业务逻辑.业务逻辑.bgkb
{
}
