/*
 * Lanravia 后台页面脚本:表格(.lr-grid)、表单(.lr-form)、上传,
 * 以及生成脚本调用的 Alert、loadTips、postdata、bindselect、renderForm、getQueryString、jQuery.formValidator、groupName{组}()。
 * 所有提交都是 POST JSON,返回 ResultModel:{success, errorCode, showMessage, content}。
 */
(function () {
    'use strict';

    // 提示框;sec 秒后按 url 跳转:'back' 返回,'location' 刷新,其它为地址;在弹出层中时 back/location 关闭弹出层
    function Alert(msg, sec, url, isTop, type) {
        var box = document.createElement('div');
        box.className = 'lr-alert lr-' + (type || 'info');
        box.textContent = msg == null ? '' : msg;
        document.body.appendChild(box);
        setTimeout(function () {
            box.remove();
            go(url, isTop);
        }, (sec || 3) * 1000);
        return box;
    }

    function go(url, isTop) {
        if (!url || typeof url !== 'string') {
            return;
        }
        var inDialog = window.parent !== window && window.parent.lrCloseDialog;
        if ((url === 'back' || url === 'location') && inDialog) {
            window.parent.lrCloseDialog();
        } else if (url === 'back') {
            history.back();
        } else if (url === 'location') {
            location.reload();
        } else {
            (isTop ? window.top : window).location.href = url;
        }
    }

    // 加载提示,返回提示框(调用 remove() 关闭)
    function loadTips(msg, callback) {
        var box = document.createElement('div');
        box.className = 'lr-alert lr-loading';
        box.textContent = msg || 'loading...';
        document.body.appendChild(box);
        if (typeof callback === 'function') {
            callback(box);
        }
        return box;
    }

    // POST JSON 到 url,回调 success(ResultModel);before 在提交前执行,isLoading 时显示加载提示
    function postdata(url, data, success, isJson, isLoading, before) {
        if (typeof before === 'function') {
            before();
        }
        var tip = isLoading ? loadTips('loading...') : null;
        fetch(url, {
            method: 'POST',
            credentials: 'same-origin',
            headers: { 'Content-Type': 'application/json', 'Accept': 'application/json' },
            body: JSON.stringify(data || {})
        }).then(function (r) {
            return r.json();
        }).catch(function () {
            return { success: false, showMessage: '请求失败！', content: null };
        }).then(function (msg) {
            if (tip) {
                tip.remove();
            }
            if (msg && msg.errorCode === 401 && typeof msg.content === 'string' && msg.content) {
                // 未登录:转到登录页
                Alert(msg.showMessage, 2, msg.content, true, 'error');
                return;
            }
            if (typeof success === 'function') {
                success(msg || {});
            }
        });
    }

    // 以 postdata 的结果填充下拉框:content 为 [{value,name,selected,disabled}]、{data:[...]} 或 {值:标题}
    function bindselect(selector, url, data, callback) {
        postdata(url, data, function (msg) {
            var select = document.querySelector(selector);
            var list = msg.content && msg.content.data ? msg.content.data : msg.content;
            if (select && msg.success && list) {
                var items = Array.isArray(list) ? list : Object.keys(list).map(function (k) { return { value: k, name: list[k] }; });
                select.innerHTML = '';
                items.forEach(function (item) {
                    var o = new Option(item.name, item.value, false, !!item.selected);
                    o.disabled = !!item.disabled;
                    select.add(o);
                });
            }
            if (typeof callback === 'function') {
                callback(msg);
            }
        });
    }

    // 原生表单控件无需重新渲染,供生成脚本在改动控件后调用
    function renderForm() {
    }

    function getQueryString(name) {
        return new URLSearchParams(location.search).get(name);
    }

    // 弹出层中打开页面,关闭时刷新表格
    function openDialog(url, grid) {
        closeDialog();
        var box = document.createElement('div');
        box.className = 'lr-dialog';
        box.innerHTML = '<div class="lr-dialog-body"><a href="javascript:void(0);" class="lr-dialog-close">×</a><iframe></iframe></div>';
        box.querySelector('iframe').src = url;
        box.querySelector('.lr-dialog-close').onclick = closeDialog;
        box.grid = grid;
        document.body.appendChild(box);
    }

    function closeDialog() {
        var box = document.querySelector('.lr-dialog');
        if (box) {
            box.remove();
            if (box.grid) {
                box.grid.load();
            }
        }
    }

    // 表单数据:{名称: 值},单选框取选中项
    function formData(form) {
        var data = {};
        Array.prototype.forEach.call(form.elements, function (el) {
            if (!el.name || el.disabled || el.type === 'file' || el.type === 'submit' || el.type === 'button') {
                return;
            }
            if (el.type !== 'radio' || el.checked) {
                data[el.name] = el.value;
            } else if (!(el.name in data)) {
                data[el.name] = '';
            }
        });
        return data;
    }

    function groupForms(group) {
        return Array.prototype.filter.call(document.querySelectorAll('form.lr-form'), function (f) {
            return f.getAttribute('data-group') === String(group);
        });
    }

    // 组内表单是否都通过验证
    function pageIsValid(group) {
        return groupForms(group).every(function (f) { return f.reportValidity(); });
    }

    // 上传文件,成功后把返回的地址写入对应输入框(列表控件追加)
    function upload(input, url) {
        var target = document.getElementById(input.getAttribute('data-for'));
        if (!input.files.length || !target) {
            return;
        }
        var body = new FormData();
        body.append('file', input.files[0]);
        var tip = loadTips('uploading...');
        fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) {
            return r.json();
        }).catch(function () {
            return { success: false, showMessage: '上传失败！' };
        }).then(function (msg) {
            tip.remove();
            input.value = '';
            if (!msg.success) {
                Alert(msg.showMessage, 3, null, false, 'error');
                return;
            }
            var mode = target.getAttribute('data-list');
            if (mode === 'comma') {
                target.value = target.value ? target.value + ',' + msg.content : msg.content;
            } else if (mode === 'json') {
                var list;
                try {
                    list = JSON.parse(target.value || '[]');
                } catch (e) {
                    list = [];
                }
                list.push({ Image: msg.content });
                target.value = JSON.stringify(list);
            } else {
                target.value = msg.content;
            }
        });
    }

    function initForm(form) {
        var group = form.getAttribute('data-group');
        window['groupName' + group] = function () {
            var data = {};
            groupForms(group).forEach(function (f) { Object.assign(data, formData(f)); });
            return data;
        };
        Array.prototype.forEach.call(form.querySelectorAll('input.lr-upload'), function (input) {
            input.onchange = function () { upload(input, form.getAttribute('data-upload')); };
        });
        form.onsubmit = function (e) {
            e.preventDefault();
            var url = form.getAttribute('data-url');
            if (!url || !form.reportValidity()) {
                return;
            }
            var data = formData(form);
            var id = getQueryString('id');
            if (id !== null && !('id' in data)) {
                data.id = id;
            }
            var param = form.getAttribute('data-param');
            if (param) {
                Object.assign(data, JSON.parse('{' + param.replace(/^\s*,/, '') + '}'));
            }
            var button = form.querySelector('button[type=submit]');
            postdata(url, data, function (msg) {
                button.disabled = false;
                var script = form.getAttribute(msg.success ? 'data-success' : 'data-error');
                if (script) {
                    new Function('msg', script)(msg);
                } else {
                    Alert(msg.showMessage, 3, msg.success ? msg.content : null, false, msg.success ? 'succeed' : 'error');
                }
            }, true, true, function () { button.disabled = true; });
        };
    }

    // 表格:POST {page, rp, sortName, sortBy, 搜索项} 到 data-url,content 为 {page, total, rows:[{id, cell:[...]}]}
    function Grid(el) {
        var self = this;
        var search = el.querySelector('form.lr-search');
        var columns = Array.prototype.slice.call(el.querySelectorAll('thead th[data-kind]'));
        var usePager = el.getAttribute('data-pager') === '1';
        self.page = 1;
        self.rp = 20;
        self.sortName = '';
        self.sortBy = '';

        // 搜索项;prefix 为 true 时键为控件ID({表格ID}_{名称})
        function searchData(prefix) {
            var data = {};
            Array.prototype.forEach.call(search.elements, function (input) {
                if (input.name && input.value !== '') {
                    data[prefix ? input.id : input.name] = input.value;
                }
            });
            return data;
        }

        function selectedIds() {
            return Array.prototype.filter.call(el.querySelectorAll('input.lr-row'), function (c) { return c.checked; }).map(function (c) { return c.value; });
        }

        function done(msg) {
            Alert(msg.showMessage, 2, null, false, msg.success ? 'succeed' : 'error');
            if (msg.success) {
                self.load();
            }
        }

        function cellNode(th, row, value) {
            var td = document.createElement('td');
            td.hidden = th.hidden;
            td.style.textAlign = th.style.textAlign;
            var kind = th.getAttribute('data-kind');
            var url = th.getAttribute('data-url');
            if (kind === 'switch') {
                var sw = document.createElement('input');
                sw.type = 'checkbox';
                sw.className = 'lr-switch';
                sw.checked = value === true || value === 'True' || value === 'true';
                sw.onchange = function () {
                    postdata(url, { id: row.id, status: sw.checked }, function (msg) {
                        if (!msg.success) {
                            sw.checked = !sw.checked;
                        }
                        Alert(msg.showMessage, 2, null, false, msg.success ? 'succeed' : 'error');
                    });
                };
                td.appendChild(sw);
            } else if (kind === 'button') {
                var button = document.createElement('button');
                button.type = 'button';
                button.className = 'lr-btn ' + th.getAttribute('data-css');
                button.textContent = th.getAttribute('data-text');
                button.onclick = function () {
                    if (th.getAttribute('data-open') === '1') {
                        openDialog(url.replace(/\{id\}/g, encodeURIComponent(value)), self);
                    } else {
                        postdata(url, Object.assign(searchData(false), { id: row.id, move: value }), done, true, true);
                    }
                };
                td.appendChild(button);
            } else {
                td.innerHTML = value == null ? '' : String(value);
            }
            return td;
        }

        function renderPager(total) {
            var pager = el.querySelector('.lr-pager');
            pager.innerHTML = '';
            var pages = Math.max(1, Math.ceil(total / self.rp));
            var info = document.createElement('span');
            info.textContent = '共 ' + total + ' 条' + (usePager ? ',第 ' + self.page + '/' + pages + ' 页' : '');
            pager.appendChild(info);
            if (!usePager) {
                return;
            }
            [['首页', 1], ['上一页', self.page - 1], ['下一页', self.page + 1], ['末页', pages]].forEach(function (p) {
                var a = document.createElement('button');
                a.type = 'button';
                a.className = 'lr-btn';
                a.textContent = p[0];
                a.disabled = p[1] < 1 || p[1] > pages || p[1] === self.page;
                a.onclick = function () { self.page = p[1]; self.load(); };
                pager.appendChild(a);
            });
            var size = document.createElement('select');
            [20, 50, 100, 200].forEach(function (n) { size.add(new Option(n + ' 条/页', n, false, n === self.rp)); });
            size.onchange = function () { self.rp = parseInt(size.value, 10); self.page = 1; self.load(); };
            pager.appendChild(size);
        }

        self.load = function () {
            var data = Object.assign(searchData(false), {
                page: usePager ? self.page : 1,
                rp: usePager ? self.rp : 2000,
                sortName: self.sortName,
                sortBy: self.sortBy
            });
            postdata(el.getAttribute('data-url'), data, function (msg) {
                var tbody = el.querySelector('tbody');
                tbody.innerHTML = '';
                el.querySelector('input.lr-all').checked = false;
                if (!msg.success || !msg.content) {
                    Alert(msg.showMessage, 3, null, false, 'error');
                    return;
                }
                (msg.content.rows || []).forEach(function (row) {
                    var tr = document.createElement('tr');
                    var check = document.createElement('td');
                    check.innerHTML = '<input type="checkbox" class="lr-row" />';
                    check.firstChild.value = row.id;
                    tr.appendChild(check);
                    columns.forEach(function (th, i) { tr.appendChild(cellNode(th, row, row.cell[i])); });
                    tbody.appendChild(tr);
                });
                renderPager(msg.content.total || 0);
            }, true, true);
        };

        search.onsubmit = function (e) {
            e.preventDefault();
            self.page = 1;
            self.load();
        };
        el.querySelector('input.lr-all').onchange = function () {
            var all = this.checked;
            Array.prototype.forEach.call(el.querySelectorAll('input.lr-row'), function (c) { c.checked = all; });
        };
        columns.forEach(function (th) {
            if (th.getAttribute('data-sortable') === '1') {
                th.classList.add('lr-sortable');
                th.onclick = function () {
                    var name = th.getAttribute('data-name');
                    self.sortBy = self.sortName === name && self.sortBy === 'desc' ? 'asc' : 'desc';
                    self.sortName = name;
                    self.load();
                };
            }
        });
        Array.prototype.forEach.call(el.querySelectorAll('.lr-toolbar button'), function (button) {
            button.onclick = function () {
                var url = button.getAttribute('data-url');
                if (button.getAttribute('data-open') === '1') {
                    openDialog(url, self);
                    return;
                }
                var ids = selectedIds();
                if (confirm('确定要' + button.textContent + (ids.length ? '选中的 ' + ids.length + ' 条信息' : '') + '吗？')) {
                    postdata(url, Object.assign(searchData(true), { id: ids.join(',') }), done, true, true);
                }
            };
        });
        var excel = search.querySelector('.lr-excel');
        if (excel) {
            // 导出Excel:提交 excel=true,下载返回的文件
            excel.onclick = function () {
                fetch(el.getAttribute('data-url'), {
                    method: 'POST',
                    credentials: 'same-origin',
                    headers: { 'Content-Type': 'application/json' },
                    body: JSON.stringify(Object.assign(searchData(false), { excel: true }))
                }).then(function (r) {
                    var name = /filename\*?=(?:UTF-8'')?"?([^";]+)/i.exec(r.headers.get('Content-Disposition') || '');
                    return r.blob().then(function (blob) {
                        var a = document.createElement('a');
                        a.href = URL.createObjectURL(blob);
                        a.download = name ? decodeURIComponent(name[1]) : 'export.xls';
                        a.click();
                    });
                });
            };
        }
        self.load();
    }

    window.Alert = Alert;
    window.loadTips = loadTips;
    window.postdata = postdata;
    window.bindselect = bindselect;
    window.renderForm = renderForm;
    window.getQueryString = getQueryString;
    window.lrCloseDialog = closeDialog;
    if (window.jQuery) {
        window.jQuery.formValidator = { pageIsValid: pageIsValid };
    }

    document.addEventListener('DOMContentLoaded', function () {
        Array.prototype.forEach.call(document.querySelectorAll('.lr-grid'), function (el) { el.grid = new Grid(el); });
        Array.prototype.forEach.call(document.querySelectorAll('form.lr-form'), initForm);
    });
})();
